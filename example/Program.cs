/*
 * Runs the panorama clients once from the command line, against the service address given as the
 * first argument. It writes that address into the Local slot of both endpoint options and selects
 * the Local environment, and one token-bearing HttpProviders serves both clients. It then goes
 * through two flows. The first is an anonymous upload, read back through the Guid-based and the
 * legacy string-based state calls. The second is an account upload, followed by listing the
 * account's panoramas and downloading the image again.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eltador.Authentication;
using Eltador.Endpoints;
using Eltador.Panorama.Client;
using Eltador.Panorama.Dto;
using Eltador.WebServices;

namespace Eltador.Panorama.Example
{
    /// <summary>
    /// Uploads an image anonymously and as an account panorama, then reads it back.
    /// Arguments: the service's address, the account's token, the image file.
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // Exactly three arguments are accepted; exit code 2 marks wrong usage and 0 a
            // completed run.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: Example ADDRESS TOKEN IMAGE");
                return 2;
            }

            var address = args[0].TrimEnd('/') + "/";
            PanoramaWebServiceOptions.Endpoint.Local = address;
            PanoramaWebServiceOptions.LegacyEndpoint.Local = address;
            var endpoints = new WebServiceEndpoints { Environment = EndpointEnvironment.Local };
            var httpProviders = new HttpProviders(args[1]);
            var client = new PanoramaClient(httpProviders, endpoints.UsePanoramaEndpoint());
            var legacyClient = new LegacyPanoramaClient(httpProviders, endpoints.UseLegacyPanoramaEndpoint());
            var image = File.ReadAllBytes(args[2]);
            var progress = new ConsoleProgress();

            // Empty metadata is enough to get an upload URL and a view key for an anonymous
            // panorama.
            var request = await client.RequestOnlinePanoramaUploadAsync(new PanoramaMetaData());
            Console.WriteLine($"Anonymous upload requested: view link {request.ViewLink}");
            await client.UploadPanoramaImageAsync(image, request.UploadUrl, progress, CancellationToken.None);
            // Single throws unless the service answers exactly one state for the one key sent.
            var state = (await client.RequestServerStateDataAsync(new[] { request.ViewKey })).Single();
            Console.WriteLine($"State by Guid: {state.ViewId} valid {state.IsValid}, trial {state.IsTrial}");
            var legacyState = (await legacyClient.GetPanoramaStatesAsync(new[] { request.ViewKey.ToString() })).Single();
            Console.WriteLine($"Legacy state: {legacyState.ViewId} valid {legacyState.IsValid}, deleted {legacyState.IsDeleted}");

            // Account uploads take three calls in order: request a Guid with two upload URLs, send
            // both images, then finish with that Guid. The same bytes serve as the thumbnail here.
            var upload = await client.RequestAccountPanoramaUploadAsync();
            await client.UploadPanoramaImageAsync(image, upload.ImageUploadUrl, progress, CancellationToken.None);
            await client.UploadPanoramaImageAsync(image, upload.ThumbnailUploadUrl, progress, CancellationToken.None);
            var panorama = await client.FinishAccountPanoramaUploadAsync(new AccountPanoramaMetaData
            {
                PanoramaGuid = upload.Guid,
                Title = Path.GetFileName(args[2])
            });
            Console.WriteLine($"Account panorama {panorama.PanoramaGuid} created: view link {panorama.ViewLink}");

            foreach (var accountPanorama in await client.GetAllAccountPanoramasAsync())
            {
                Console.WriteLine($"Account panorama: {accountPanorama.PanoramaGuid} '{accountPanorama.Title}' created {accountPanorama.CreatedAt:u}");
            }

            // The download goes to the absolute URL that the finish call returned, not to a path
            // under the base address.
            var downloaded = await client.DownloadImageAsync(panorama.ImageDownloadUrl);
            Console.WriteLine($"Downloaded the image back: {downloaded.Length} bytes");
            return 0;
        }

        /// <summary>
        /// Prints every progress report it receives, one line each.
        /// </summary>
        private class ConsoleProgress : IProgress<ByteCountProgress>
        {
            public void Report(ByteCountProgress value)
            {
                Console.WriteLine($"  sent {value.BytesSent} of {value.TotalBytes} bytes");
            }
        }
    }
}
