/*
 * Per-gallery outcome returned by MigrateGalleryToChaosAsync.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class ChaosGalleryMigrationResult
    {
        public Guid GalleryGuid { get; set; }
        public ChaosMigrationState MigrationState { get; set; }
    }
}
