/*
 * Server view of an account panorama: all metadata fields plus view and download links, deletion
 * and trial flags, and view statistics.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class AccountPanoramaServerStateData : AccountPanoramaMetaData
    {
        public Guid AccountViewGuid { get; set; }
        public string ViewLink { get; set; }
        public string ImageDownloadUrl { get; set; }
        public string ThumbnailDownloadUrl { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsTrial { get; set; }
        public int ViewCount { get; set; }
        public string LastView { get; set; }
    }
}
