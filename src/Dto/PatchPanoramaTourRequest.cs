/*
 * Partial tour update; the nullable TourMode lets a patch leave the mode out.
 */
using System.Collections.Generic;

namespace Eltador.Panorama.Dto
{
    public class PatchPanoramaTourRequest
    {
        public ICollection<ReferencePanorama> ReferencePanoramas { get; set; }
        public TourMode? TourMode { get; set; }
    }
}
