/*
 * One panorama to migrate, sent in a batch to MigratePanoramaToChaosAsync.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class PanoramaMigrationRequest
    {
        public Guid PanoramaGuid { get; set; }
    }
}
