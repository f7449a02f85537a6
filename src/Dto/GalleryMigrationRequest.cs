/*
 * One gallery to migrate, sent in a batch to MigrateGalleryToChaosAsync.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class GalleryMigrationRequest
    {
        public Guid GalleryGuid { get; set; }
    }
}
