/*
 * One panorama in a tour at position Index, with its full state.
 */
namespace Eltador.Panorama.Dto
{
    public class TourPanorama
    {
        public int Index { get; set; }
        public AccountPanoramaServerStateData PanoramaMetaData { get; set; }
    }
}
