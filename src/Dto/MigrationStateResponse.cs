/*
 * Result of the IsPanoramaMigratedAsync and IsGalleryMigratedAsync lookups: a migration state with
 * its migrated Guid.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class MigrationStateResponse
    {
        public Guid MigratedGuid { get; set; }
        public ChaosMigrationState MigrationState { get; set; }
    }
}
