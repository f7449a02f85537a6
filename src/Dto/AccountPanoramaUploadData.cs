/*
 * Result of requesting an account upload or replace: the target Guid plus image and thumbnail
 * upload URLs.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class AccountPanoramaUploadData
    {
        public Guid Guid { get; set; }
        public string ImageUploadUrl { get; set; }
        public string ThumbnailUploadUrl { get; set; }
    }
}
