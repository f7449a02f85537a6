/*
 * Declares the calls of the current panorama service: anonymous uploads and state lookups, account
 * panorama upload, replace, listing and deletion, raw image transfer, gallery reads and migration.
 * Upload and replace each take two calls: a request step that returns upload data and a finish
 * step that sends metadata. UploadPanoramaImageAsync can send the image bytes between those two
 * steps. Migration state queries come as single-Guid and batch overloads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Eltador.Panorama.Dto;

namespace Eltador.Panorama.Client
{
    public interface IPanoramaClient
    {
        Task<OngoingPanoramaRequest> RequestOnlinePanoramaUploadAsync(PanoramaMetaData panoramaMetaData);
        Task DeleteOnlinePanoramaAsync(string deleteLink);

        Task<ICollection<PanoramaServerStateData>> RequestServerStateDataAsync(ICollection<Guid> guids);

        /// <summary>
        /// Pairs with FinishAccountPanoramaUploadAsync; the returned AccountPanoramaUploadData
        /// carries the Guid and the image and thumbnail upload URLs.
        /// </summary>
        Task<AccountPanoramaUploadData> RequestAccountPanoramaUploadAsync();
        Task<AccountPanoramaServerStateData> FinishAccountPanoramaUploadAsync(AccountPanoramaMetaData panoramaMetadata);
        Task<AccountPanoramaServerStateData> GetAccountPanoramaAsync(Guid guid);
        Task<ICollection<AccountPanoramaServerStateData>>
            GetAllAccountPanoramasAsync(CancellationToken cancellationToken = default);
        Task<ICollection<AccountPanoramaServerStateWithMigrationData>>
            GetAllAccountPanoramasIncludingMigratedAsync(CancellationToken cancellationToken = default);
        Task<byte[]> DownloadImageAsync(string imageUrl);

        Task<bool> DeleteAccountPanoramaAsync(Guid panoramaGuid);

        /// <summary>
        /// Has the same two-step shape as upload, but targets an existing panorama by targetGuid
        /// and is finished by FinishAccountPanoramaReplaceAsync with an
        /// AccountPanoramaReplaceRequest.
        /// </summary>
        Task<AccountPanoramaUploadData> RequestAccountPanoramaReplaceAsync(Guid targetGuid);
        Task<AccountPanoramaServerStateData> FinishAccountPanoramaReplaceAsync(AccountPanoramaReplaceRequest panoramaReplaceRequest);
        Task UploadPanoramaImageAsync(byte[] fileData, string uploadUrl, IProgress<ByteCountProgress> progress,
            CancellationToken cancellationToken);
        
        Task<PanoramaTour> GetGalleryAsync(Guid guid);
        Task<IEnumerable<PanoramaTour>> GetAllGalleriesAsync();

        Task<Uri> MigrateAsync(MigrationRequest request, CancellationToken cancellationToken);
        Task SetExistingMigrationAsync(MigrationUpdateRequest request, CancellationToken cancellationToken);
        Task<IEnumerable<ChaosPanoramaMigrationResult>> MigratePanoramaToChaosAsync(IEnumerable<PanoramaMigrationRequest> requests, CancellationToken cancellationToken);
        Task<MigrationStateResponse> IsPanoramaMigratedAsync(Guid panoramaGuid, CancellationToken cancellationToken);
        /// <summary>
        /// Batch form of the single-Guid overload above; each MigrationStateResponse in the result
        /// carries its own MigratedGuid.
        /// </summary>
        Task<IEnumerable<MigrationStateResponse>> IsPanoramaMigratedAsync(IEnumerable<Guid> panoramaGuids, CancellationToken cancellationToken);
        Task<IEnumerable<ChaosGalleryMigrationResult>> MigrateGalleryToChaosAsync(IEnumerable<GalleryMigrationRequest> requests, CancellationToken cancellationToken);
        Task<MigrationStateResponse> IsGalleryMigratedAsync(Guid galleryGuid, CancellationToken cancellationToken);
        Task<IEnumerable<MigrationStateResponse>> IsGalleryMigratedAsync(IEnumerable<Guid> galleryGuids, CancellationToken cancellationToken);
    }
}
