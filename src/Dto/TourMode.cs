/*
 * Tour marker modes; NoMarker is 0 and so is the default value.
 */
namespace Eltador.Panorama.Dto
{
    public enum TourMode
    {
        NoMarker,
        TwoMarker,
        AllMarkers,
    }
}
