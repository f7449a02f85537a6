/*
 * Declares the fetch of panorama states by string id from the legacy service, which
 * LegacyPanoramaClient implements.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Eltador.Panorama.Dto;

namespace Eltador.Panorama.Client
{
    public interface ILegacyPanoramaClient
    {
        Task<IEnumerable<PanoramaServerStateData>> GetPanoramaStatesAsync(ICollection<string> ids);
    }
}
