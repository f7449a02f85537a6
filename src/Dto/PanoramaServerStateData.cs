/*
 * State of one panorama from the legacy and current state lookups; IsValid starts true and stays
 * so unless something sets it false.
 */
namespace Eltador.Panorama.Dto
{
    public class PanoramaServerStateData
    {
        public string ViewId { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsTrial { get; set; }
        public int ViewCount { get; set; }
        public string LastView { get; set; }
        
        public bool IsValid { get; set; } = true;
    }
}
