/*
 * Reads panorama states from the legacy service without authorization by putting the comma-joined
 * ids into a GET path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Eltador.Authentication;
using Eltador.Panorama.Dto;
using Eltador.WebServices;

namespace Eltador.Panorama.Client
{
    public class LegacyPanoramaClient : ErrorHandlingAuthorizableApiClient, ILegacyPanoramaClient
    {
        public LegacyPanoramaClient(IHttpProviders httpProviders, IWebServiceEndpoint endpoint) : base(httpProviders, endpoint, "")
        {
        }
        
        public async Task<IEnumerable<PanoramaServerStateData>> GetPanoramaStatesAsync(ICollection<string> ids)
        {
            // An empty id list returns an empty list and sends no request; otherwise ids such as
            // {"a1","b2"} become the path state/a1,b2.
            if (!ids.Any())
            {
                return new List<PanoramaServerStateData>();
            }
            
            return await Unauthorized.GetAsync<PanoramaServerStateData[]>($"state/{string.Join(",", ids)}").ConfigureAwait(false);
        }
    }
}
