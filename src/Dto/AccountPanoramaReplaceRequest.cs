/*
 * Body for FinishAccountPanoramaReplaceAsync, naming the panorama by PanoramaGuid and carrying the
 * stereo flag, project, owner, size and camera.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class AccountPanoramaReplaceRequest
    {
        public Guid PanoramaGuid { get; set; }
        public bool IsStereo { get; set; }
        public string ProjectName { get; set; }
        public string UserId { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public PanoramaCamera Camera { get; set; }
    }
}
