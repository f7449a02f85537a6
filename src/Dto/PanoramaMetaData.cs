/*
 * Base upload metadata with license, user and stereo flag, extended by AccountPanoramaMetaData.
 */
namespace Eltador.Panorama.Dto
{
    public class PanoramaMetaData
    {
        public string LicenseId { get; set; }
        public string UserId { get; set; }
        public bool IsStereo { get; set; }
    }
}
