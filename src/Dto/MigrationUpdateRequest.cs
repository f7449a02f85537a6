/*
 * Body of SetExistingMigrationAsync, linking an old panorama Guid to an existing one.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class MigrationUpdateRequest
    {
        public Guid OldPanoramaGuid { get; set; }
        public Guid ExistingPanoramaGuid { get; set; }
    }
}
