/*
 * Returned by RequestOnlinePanoramaUploadAsync; DeleteLink feeds DeleteOnlinePanoramaAsync, and
 * UploadUrl can feed UploadPanoramaImageAsync.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class OngoingPanoramaRequest
    {
        public Guid ViewKey { get; set; }
        public string ViewLink { get; set; }
        public string DeleteLink { get; set; }
        public string UploadUrl { get; set; }
    }
}
