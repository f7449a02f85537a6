/*
 * Maps each panorama service endpoint to one async call. Typed calls return the deserialized body
 * directly. DownloadImageAsync, UploadPanoramaImageAsync, MigrateAsync and
 * SetExistingMigrationAsync keep the raw HttpResponseMessage, dispose it with a using declaration
 * and call EnsureSuccessStatusCode, which throws HttpRequestException on a non-2xx status. An
 * account upload can run as RequestAccountPanoramaUploadAsync, then UploadPanoramaImageAsync to a
 * returned URL, then FinishAccountPanoramaUploadAsync. Replace follows the same sequence with its
 * own request and finish calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Eltador.Authentication;
using Eltador.Panorama.Dto;
using Eltador.WebServices;

namespace Eltador.Panorama.Client
{
    /// <summary>
    /// Client for the current service. Anonymous calls go through Unauthorized and account calls
    /// through Authorized.
    /// </summary>
    public class PanoramaClient : ErrorHandlingAuthorizableApiClient, IPanoramaClient
    {
        public PanoramaClient(IHttpProviders httpProviders, IWebServiceEndpoint endpoint) : base(httpProviders, endpoint, "")
        {
        }

        public async Task<OngoingPanoramaRequest> RequestOnlinePanoramaUploadAsync(PanoramaMetaData panoramaMetaData)
        {
            // The returned OngoingPanoramaRequest holds an UploadUrl that can go to
            // UploadPanoramaImageAsync and a DeleteLink for DeleteOnlinePanoramaAsync.
            return await Unauthorized.PostAsync<OngoingPanoramaRequest>(panoramaMetaData, "request_upload").ConfigureAwait(false);
        }

        public async Task DeleteOnlinePanoramaAsync(string deleteLink)
        {
            // The GET targets deleteLink as given, so the link must be an absolute URI; new Uri
            // throws UriFormatException otherwise.
            using var response = await Unauthorized.GetAsync(new Uri(deleteLink)).ConfigureAwait(false);
        }

        public async Task<ICollection<PanoramaServerStateData>> RequestServerStateDataAsync(ICollection<Guid> guids)
        {
            // Posts the Guid list as the request body, unlike the legacy client, which puts ids in
            // the path; the response array serves as the ICollection result.
            return await Unauthorized.PostAsync<PanoramaServerStateData[]>(guids, "state").ConfigureAwait(false);
        }

        public async Task<AccountPanoramaUploadData> RequestAccountPanoramaUploadAsync()
        {
            // Starts the account upload; the returned Guid and upload URLs can be passed to
            // UploadPanoramaImageAsync before the metadata goes to
            // FinishAccountPanoramaUploadAsync.
            return await Authorized.GetAsync<AccountPanoramaUploadData>("account-panorama/request-upload").ConfigureAwait(false);
        }

        public async Task<AccountPanoramaServerStateData> FinishAccountPanoramaUploadAsync(AccountPanoramaMetaData panoramaMetadata)
        {
            return await Authorized.PostAsync<AccountPanoramaServerStateData>(panoramaMetadata, "account-panorama/finish-upload").ConfigureAwait(false);
        }

        public async Task<AccountPanoramaServerStateData> GetAccountPanoramaAsync(Guid guid)
        {
            return await Authorized.GetAsync<AccountPanoramaServerStateData>($"account-panorama/{guid}").ConfigureAwait(false);
        }

        public async Task<ICollection<AccountPanoramaServerStateData>> GetAllAccountPanoramasAsync(CancellationToken cancellationToken = default)
        {
            return await Authorized.GetAsync<AccountPanoramaServerStateData[]>("account-panorama", cancellationToken).ConfigureAwait(false);
        }
        
        public async Task<ICollection<AccountPanoramaServerStateWithMigrationData>> GetAllAccountPanoramasIncludingMigratedAsync(CancellationToken cancellationToken = default)
        {
            // Uses a separate endpoint whose entries add MigrationState and MigrationUrl to the
            // account panorama fields.
            return await Authorized.GetAsync<AccountPanoramaServerStateWithMigrationData[]>("account-panorama/all-including-migrated", cancellationToken).ConfigureAwait(false);
        }

        public async Task<bool> DeleteAccountPanoramaAsync(Guid panoramaGuid)
        {
            return await Authorized.DeleteAsync($"account-panorama/{panoramaGuid}").ConfigureAwait(false);
        }

        public async Task<AccountPanoramaUploadData> RequestAccountPanoramaReplaceAsync(Guid targetGuid)
        {
            // targetGuid names the existing panorama in the path; the returned upload data can
            // then feed UploadPanoramaImageAsync and FinishAccountPanoramaReplaceAsync.
            return await Authorized.GetAsync<AccountPanoramaUploadData>($"account-panorama/request-replace/{targetGuid}").ConfigureAwait(false);
        }

        public async Task<AccountPanoramaServerStateData> FinishAccountPanoramaReplaceAsync(AccountPanoramaReplaceRequest panoramaReplaceRequest)
        {
            return await Authorized.PostAsync<AccountPanoramaServerStateData>(panoramaReplaceRequest, "account-panorama/finish-replace").ConfigureAwait(false);
        }

        public async Task<byte[]> DownloadImageAsync(string imageUrl)
        {
            // imageUrl must be absolute for new Uri; the body is read fully into memory before the
            // using declaration disposes the response at method exit.
            using var response = await Unauthorized.GetAsync(new Uri(imageUrl)).ConfigureAwait(false);
            // Throws on a non-success status, so an error response body is never returned as image
            // bytes.
            response.EnsureSuccessStatusCode();
            
            return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        }

        public async Task UploadPanoramaImageAsync(byte[] fileData, string uploadUrl, IProgress<ByteCountProgress> progress, CancellationToken cancellationToken)
        {
            // uploadUrl is used as an absolute URI; a relative or malformed string throws
            // UriFormatException before any request is sent.
            var uri = new Uri(uploadUrl);
            var content = new ProgressReportingByteArrayContent(fileData, progress);

            // Every upload is labelled image/jpeg, whatever bytes fileData holds.
            content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
            
            // cancellationToken can abort the PUT transfer.
            using var response = await Unauthorized.PutAsync(content, uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
        }

        public async Task<PanoramaTour> GetGalleryAsync(Guid guid)
        {
            // Galleries are PanoramaTour objects under the panorama-tour path; each TourPanorama
            // inside carries full account panorama state.
            return await Authorized.GetAsync<PanoramaTour>($"panorama-tour/{guid}").ConfigureAwait(false);
        }
        
        public async Task<IEnumerable<PanoramaTour>> GetAllGalleriesAsync()
        {
            return await Authorized.GetAsync<IEnumerable<PanoramaTour>>("panorama-tour").ConfigureAwait(false);
        }

        // Import / Migration
        public async Task<Uri> MigrateAsync(MigrationRequest request, CancellationToken cancellationToken)
        {
            // Keeps the raw response because the result is read from a header, not from the body.
            using var response = await Authorized.PostAsync(request, "panorama-migration", cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            
            // Returns the Location header, which is null when the response carries none.
            return response.Headers.Location;
        }

        public async Task SetExistingMigrationAsync(MigrationUpdateRequest request, CancellationToken cancellationToken)
        {
            // A non-success status throws.
            using var response = await Authorized.PutAsync(request, "panorama-migration/existing", cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
        }

        public async Task<IEnumerable<ChaosPanoramaMigrationResult>> MigratePanoramaToChaosAsync(IEnumerable<PanoramaMigrationRequest> requests, CancellationToken cancellationToken)
        {
            // Sends the whole request sequence in one POST; results come back per PanoramaGuid
            // with a ChaosMigrationState.
            return await Authorized.PostAsync<IEnumerable<ChaosPanoramaMigrationResult>>(requests, "chaos-panorama-migration/migrate-range", cancellationToken).ConfigureAwait(false);
        }

        public async Task<MigrationStateResponse> IsPanoramaMigratedAsync(Guid panoramaGuid, CancellationToken cancellationToken)
        {
            // Single lookup by path via GET; the batch overload below posts the Guid list instead.
            return await Authorized.GetAsync<MigrationStateResponse>($"chaos-panorama-migration/{panoramaGuid}", cancellationToken).ConfigureAwait(false);
        }
        
        public async Task<IEnumerable<MigrationStateResponse>> IsPanoramaMigratedAsync(IEnumerable<Guid> panoramaGuids, CancellationToken cancellationToken)
        {
            return await Authorized.PostAsync<IEnumerable<MigrationStateResponse>>(panoramaGuids, "chaos-panorama-migration/state", cancellationToken).ConfigureAwait(false);
        }

        public async Task<IEnumerable<ChaosGalleryMigrationResult>> MigrateGalleryToChaosAsync(IEnumerable<GalleryMigrationRequest> requests, CancellationToken cancellationToken)
        {
            // Gallery counterpart of MigratePanoramaToChaosAsync, posting every
            // GalleryMigrationRequest in one call.
            return await Authorized.PostAsync<IEnumerable<ChaosGalleryMigrationResult>>(requests, "chaos-gallery-migration/migrate-range", cancellationToken).ConfigureAwait(false);
        }
        
        public async Task<MigrationStateResponse> IsGalleryMigratedAsync(Guid galleryGuid, CancellationToken cancellationToken)
        {
            return await Authorized.GetAsync<MigrationStateResponse>($"chaos-gallery-migration/{galleryGuid}", cancellationToken).ConfigureAwait(false);
        }
        
        public async Task<IEnumerable<MigrationStateResponse>> IsGalleryMigratedAsync(IEnumerable<Guid> galleryGuids, CancellationToken cancellationToken)
        {
            return await Authorized.PostAsync<IEnumerable<MigrationStateResponse>>(galleryGuids, "chaos-gallery-migration/state", cancellationToken).ConfigureAwait(false);
        }
    }
}
