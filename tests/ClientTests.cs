/*
 * Drives the public calls of PanoramaClient and LegacyPanoramaClient end to end over HTTP. The
 * jobs covered are anonymous and account uploads, replacement, deletion, tours, import and
 * migration, plus the error paths those jobs depend on. xUnit creates a new class instance for
 * every test, so each test gets a fresh random bearer token. Because of that, list assertions can
 * expect exactly the items the test itself created. Tour creation goes through a raw ApiClient
 * with the same authorized HttpClient, and progress is captured by collecting every report in a
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Eltador.Authentication;
using Eltador.Endpoints;
using Eltador.Panorama.Client;
using Eltador.Panorama.Dto;
using Eltador.Panorama.Dto.Errors;
using Eltador.WebServices;
using Newtonsoft.Json;
using Xunit;

namespace Eltador.Panorama.Tests
{
    /// <summary>
    /// The jobs of the clients against the stand-in service, each test as a new account.
    /// </summary>
    public class ClientTests : IClassFixture<StandInService>
    {
        /// <summary>
        /// The Local environment makes every endpoint read the Local addresses of its options.
        /// </summary>
        private readonly WebServiceEndpoints _endpoints = new WebServiceEndpoints { Environment = EndpointEnvironment.Local };
        /// <summary>
        /// A new Guid token per test instance keeps one test's panoramas and tours out of another's
        /// lists.
        /// </summary>
        private readonly HttpProviders _account = new HttpProviders(Guid.NewGuid().ToString());
        private readonly PanoramaClient _client;

        public ClientTests(StandInService service)
        {
            _client = new PanoramaClient(_account, _endpoints.UsePanoramaEndpoint());
        }

        [Fact]
        public async Task AnonymousPanoramaIsUploadedReadByGuidAndLegacyIdAndDeleted()
        {
            // 40000 bytes span three 16384-byte chunks (16384, 16384, 7232), so the upload should
            // report more than once and end at the full length.
            var image = RandomNumberGenerator.GetBytes(40000);
            var reports = new Reports();
            var request = await _client.RequestOnlinePanoramaUploadAsync(new PanoramaMetaData { UserId = "user" });
            await _client.UploadPanoramaImageAsync(image, request.UploadUrl, reports, CancellationToken.None);

            Assert.True(reports.Count > 1);
            Assert.Equal(image.Length, reports.Last().BytesSent);
            // Every report must carry the same total, the full image length.
            Assert.All(reports, r => Assert.Equal(image.Length, r.TotalBytes));
            // The upload URL is read back as a download URL, so the same address has to answer
            // both PUT and GET.
            Assert.Equal(image, await _client.DownloadImageAsync(request.UploadUrl));

            var unknown = Guid.NewGuid().ToString();
            // An unknown Guid must come back as a state with IsValid false rather than be dropped,
            // and the states must keep the request order.
            var expected = new[] { (request.ViewKey.ToString(), true), (unknown, false) };
            var states = await _client.RequestServerStateDataAsync(new[] { request.ViewKey, Guid.Parse(unknown) });
            Assert.Equal(expected, states.Select(s => (s.ViewId, s.IsValid)));
            var legacy = new LegacyPanoramaClient(_account, _endpoints.UseLegacyPanoramaEndpoint());
            // The legacy client takes the same ids as strings and must give the same pairs in the
            // same order.
            var legacyStates = await legacy.GetPanoramaStatesAsync(new[] { request.ViewKey.ToString(), unknown });
            Assert.Equal(expected, legacyStates.Select(s => (s.ViewId, s.IsValid)));

            // Deleting through the link only marks the panorama: its state is still returned, now
            // with IsDeleted set.
            await _client.DeleteOnlinePanoramaAsync(request.DeleteLink);
            Assert.True((await _client.RequestServerStateDataAsync(new[] { request.ViewKey })).Single().IsDeleted);
        }

        [Fact]
        public async Task AccountPanoramasAreUploadedReadDownloadedReplacedAndDeleted()
        {
            var image = RandomNumberGenerator.GetBytes(40000);
            var first = await UploadAsync("first", image);
            var second = await UploadAsync("second", RandomNumberGenerator.GetBytes(100));

            Assert.Equal("first", (await _client.GetAccountPanoramaAsync(first.PanoramaGuid)).Title);
            // Both sides are sorted by Guid because the order of the account list is not part of
            // what is checked.
            Assert.Equal(new[] { first.PanoramaGuid, second.PanoramaGuid }.OrderBy(g => g),
                (await _client.GetAllAccountPanoramasAsync()).Select(p => p.PanoramaGuid).OrderBy(g => g));
            Assert.Equal(image, await _client.DownloadImageAsync(first.ImageDownloadUrl));

            var replacement = RandomNumberGenerator.GetBytes(500);
            // Replacing reuses the panorama's Guid, so its new upload URL overwrites the image
            // under the same download URL.
            var replace = await _client.RequestAccountPanoramaReplaceAsync(first.PanoramaGuid);
            // A null progress means no reports are wanted.
            await _client.UploadPanoramaImageAsync(replacement, replace.ImageUploadUrl, null, CancellationToken.None);
            var replaced = await _client.FinishAccountPanoramaReplaceAsync(new AccountPanoramaReplaceRequest
            {
                PanoramaGuid = first.PanoramaGuid, Width = 8000, Height = 4000
            });
            // Finishing the replace keeps the Guid and takes the new width and height.
            Assert.Equal((first.PanoramaGuid, 8000, 4000), (replaced.PanoramaGuid, replaced.Width, replaced.Height));
            Assert.Equal(replacement, await _client.DownloadImageAsync(replaced.ImageDownloadUrl));

            Assert.True(await _client.DeleteAccountPanoramaAsync(second.PanoramaGuid));
            // After the delete only the first panorama is listed, so deleted panoramas are left
            // out of the list.
            Assert.Equal(new[] { first.PanoramaGuid }, (await _client.GetAllAccountPanoramasAsync()).Select(p => p.PanoramaGuid));
        }

        [Fact]
        public async Task ToursAreReadOneAndAllWithTheirPanoramasInOrder()
        {
            var first = await UploadAsync("first", RandomNumberGenerator.GetBytes(100));
            var second = await UploadAsync("second", RandomNumberGenerator.GetBytes(100));
            // CreateTourAsync sends the panoramas in reverse order, so this tour arrives with
            // index 1 before index 0.
            var created = await CreateTourAsync(first, second);

            var tour = await _client.GetGalleryAsync(created.PanoramaTourGuid);
            Assert.Equal(("tour", TourMode.TwoMarker), (tour.Name, tour.TourMode));
            // The tour must come back sorted by Index: first at 0, second at 1, whatever order
            // they were sent in.
            Assert.Equal(new[] { (0, first.PanoramaGuid), (1, second.PanoramaGuid) },
                tour.TourPanoramas.Select(p => (p.Index, p.PanoramaMetaData.PanoramaGuid)));
            Assert.Equal(new[] { created.PanoramaTourGuid }, (await _client.GetAllGalleriesAsync()).Select(t => t.PanoramaTourGuid));
        }

        [Fact]
        public async Task ImportedPanoramaIsReadAtItsLocationAndAnOldOneIsLinkedToIt()
        {
            var thumbnail = RandomNumberGenerator.GetBytes(300);
            // The import answers with a location URI whose last path segment is the new panorama's
            // Guid, e.g. ".../account-panorama/{guid}".
            var location = await _client.MigrateAsync(new MigrationRequest
            {
                Title = "imported", Width = 4096, Height = 2048, Thubmnail = thumbnail
            }, CancellationToken.None);

            var imported = await _client.GetAccountPanoramaAsync(Guid.Parse(location.Segments.Last()));
            Assert.Equal(("imported", 4096), (imported.Title, imported.Width));
            // The thumbnail sent with the import must be downloadable from the panorama's
            // thumbnail URL.
            Assert.Equal(thumbnail, await _client.DownloadImageAsync(imported.ThumbnailDownloadUrl));

            // A Guid that was never uploaded, linked below to the imported panorama, must then
            // read as Migrated to that panorama's Guid.
            var old = Guid.NewGuid();
            await _client.SetExistingMigrationAsync(new MigrationUpdateRequest
            {
                OldPanoramaGuid = old, ExistingPanoramaGuid = imported.PanoramaGuid
            }, CancellationToken.None);
            var state = await _client.IsPanoramaMigratedAsync(old, CancellationToken.None);
            Assert.Equal((imported.PanoramaGuid, ChaosMigrationState.Migrated), (state.MigratedGuid, state.MigrationState));

            // An unknown existing panorama must fail. HttpRequestException is expected, which an
            // ApiException also satisfies because it derives from it.
            await Assert.ThrowsAsync<HttpRequestException>(() => _client.SetExistingMigrationAsync(new MigrationUpdateRequest
            {
                OldPanoramaGuid = Guid.NewGuid(), ExistingPanoramaGuid = Guid.NewGuid()
            }, CancellationToken.None));
        }

        [Fact]
        public async Task PanoramasAreMigratedAndAskedOneAndMany()
        {
            var guids = new[]
            {
                (await UploadAsync("first", RandomNumberGenerator.GetBytes(100))).PanoramaGuid,
                (await UploadAsync("second", RandomNumberGenerator.GetBytes(100))).PanoramaGuid
            };
            var results = await _client.MigratePanoramaToChaosAsync(
                guids.Select(g => new PanoramaMigrationRequest { PanoramaGuid = g }), CancellationToken.None);
            // One result per request, in request order, each Migrated.
            Assert.Equal(guids.Select(g => (g, ChaosMigrationState.Migrated)), results.Select(r => (r.PanoramaGuid, r.MigrationState)));

            var one = await _client.IsPanoramaMigratedAsync(guids[0], CancellationToken.None);
            var many = (await _client.IsPanoramaMigratedAsync(guids, CancellationToken.None)).ToList();
            AssertMigrated(one, many);

            // Migrated panoramas drop out of the plain list but stay in the including-migrated
            // list, each with a migration URL.
            Assert.Empty(await _client.GetAllAccountPanoramasAsync());
            var all = await _client.GetAllAccountPanoramasIncludingMigratedAsync();
            Assert.Equal(guids.OrderBy(g => g), all.Select(p => p.PanoramaGuid).OrderBy(g => g));
            Assert.All(all, p => Assert.Equal(ChaosMigrationState.Migrated, p.MigrationState));
            Assert.All(all, p => Assert.NotNull(p.MigrationUrl));
        }

        [Fact]
        public async Task ToursAreMigratedAndAskedOneAndMany()
        {
            var panorama = await UploadAsync("first", RandomNumberGenerator.GetBytes(100));
            // Two tours over the same panorama give two separate gallery Guids to migrate.
            var guids = new[] { (await CreateTourAsync(panorama)).PanoramaTourGuid, (await CreateTourAsync(panorama)).PanoramaTourGuid };
            var results = await _client.MigrateGalleryToChaosAsync(
                guids.Select(g => new GalleryMigrationRequest { GalleryGuid = g }), CancellationToken.None);
            Assert.Equal(guids.Select(g => (g, ChaosMigrationState.Migrated)), results.Select(r => (r.GalleryGuid, r.MigrationState)));

            var one = await _client.IsGalleryMigratedAsync(guids[0], CancellationToken.None);
            var many = (await _client.IsGalleryMigratedAsync(guids, CancellationToken.None)).ToList();
            AssertMigrated(one, many);
            // Migrating a tour fills in its ChaosMigrationUrl, as read back through
            // GetGalleryAsync.
            Assert.NotNull((await _client.GetGalleryAsync(guids[0])).ChaosMigrationUrl);
        }

        // Error paths the jobs rest on

        [Fact]
        public async Task LegacyStatesOfAnEmptySetAreEmptyWithoutARequest()
        {
            // The endpoint points at a loopback address where no request is expected to succeed,
            // so an empty result shows the client returned early for an empty input.
            var nowhere = _endpoints.CreateEndpoint(new EndpointDependant<string> { Local = "http://127.0.0.1:1/" });
            Assert.Empty(await new LegacyPanoramaClient(_account, nowhere).GetPanoramaStatesAsync(new List<string>()));
        }

        [Fact]
        public async Task TypedCallFailureThrowsWithStatusAndBody()
        {
            // No image is uploaded before finishing, so the finish call must fail on the missing
            // image.
            var upload = await _client.RequestAccountPanoramaUploadAsync();
            var exception = await Assert.ThrowsAsync<ApiException>(() =>
                _client.FinishAccountPanoramaUploadAsync(new AccountPanoramaMetaData { PanoramaGuid = upload.Guid }));

            // StatusCode comes from the HttpRequestException base, which ApiException's
            // constructor fills in.
            Assert.Equal(HttpStatusCode.NotFound, exception.StatusCode);
            var context = JsonConvert.DeserializeObject<ImageNotFoundErrorContext>(exception.Content);
            // The error body deserializes to the context naming the Guid and the first missing
            // kind, "image".
            Assert.Equal((upload.Guid, "image"), (context.PanoramaGuid, context.ImageType));
        }

        [Fact]
        public async Task DeletingAnUnknownAccountPanoramaReturnsFalse()
        {
            // An unknown Guid gives false rather than an exception, since deletion reports through
            // a flag.
            Assert.False(await _client.DeleteAccountPanoramaAsync(Guid.NewGuid()));
        }

        [Fact]
        public async Task DownloadingAMissingImageThrows()
        {
            // The URL is built from the Local address, so that address must end with a slash.
            var url = $"{PanoramaWebServiceOptions.Endpoint.Local}images/{Guid.NewGuid()}/image";
            await Assert.ThrowsAsync<HttpRequestException>(() => _client.DownloadImageAsync(url));
        }

        [Fact]
        public async Task UnknownGuidsReadAsNotMigrated()
        {
            // Guids that were never migrated read as NotMigrated instead of failing, for both
            // panoramas and tours.
            Assert.Equal(ChaosMigrationState.NotMigrated, (await _client.IsPanoramaMigratedAsync(Guid.NewGuid(), CancellationToken.None)).MigrationState);
            Assert.Equal(ChaosMigrationState.NotMigrated, (await _client.IsGalleryMigratedAsync(Guid.NewGuid(), CancellationToken.None)).MigrationState);
        }

        /// <summary>
        /// The single-Guid and batch queries must agree on the first item's migrated Guid, and that
        /// Guid must not be empty.
        /// </summary>
        private static void AssertMigrated(MigrationStateResponse one, IList<MigrationStateResponse> many)
        {
            Assert.Equal(2, many.Count);
            Assert.All(many, m => Assert.Equal(ChaosMigrationState.Migrated, m.MigrationState));
            Assert.Equal(one.MigratedGuid, many[0].MigratedGuid);
            Assert.NotEqual(Guid.Empty, one.MigratedGuid);
        }

        /// <summary>
        /// Follows the required order of request, image upload, thumbnail upload and finish,
        /// sending the same bytes as image and thumbnail.
        /// </summary>
        private async Task<AccountPanoramaServerStateData> UploadAsync(string title, byte[] image)
        {
            var upload = await _client.RequestAccountPanoramaUploadAsync();
            await _client.UploadPanoramaImageAsync(image, upload.ImageUploadUrl, null, CancellationToken.None);
            await _client.UploadPanoramaImageAsync(image, upload.ThumbnailUploadUrl, null, CancellationToken.None);
            return await _client.FinishAccountPanoramaUploadAsync(new AccountPanoramaMetaData { PanoramaGuid = upload.Guid, Title = title });
        }

        /// <summary>
        /// The client only reads tours; a caller creates one through the service's POST route.
        /// The panoramas are sent last first, each with its position.
        /// </summary>
        private async Task<PanoramaTour> CreateTourAsync(params AccountPanoramaServerStateData[] panoramas)
        {
            // A prefix of "" makes "panorama-tour" resolve straight against the base, and the
            // authorized HttpClient puts the tour in this test's account.
            var authorized = new ApiClient(_account.Authorized, _endpoints.UsePanoramaEndpoint(), "");
            return await authorized.PostAsync<PanoramaTour>(new CreatePanoramaTourRequest
            {
                Name = "tour",
                TourMode = TourMode.TwoMarker,
                ReferencePanoramas = panoramas.Select((p, i) => new ReferencePanorama { Guid = p.PanoramaGuid, Index = i }).Reverse().ToList()
            }, "panorama-tour");
        }

        /// <summary>
        /// Keeps every report in arrival order so a test can check the count, the last one and each
        /// total.
        /// </summary>
        private class Reports : List<ByteCountProgress>, IProgress<ByteCountProgress>
        {
            public void Report(ByteCountProgress value)
            {
                Add(value);
            }
        }
    }
}
