/*
 * Per-panorama outcome returned by MigratePanoramaToChaosAsync.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class ChaosPanoramaMigrationResult
    {
        public Guid PanoramaGuid { get; set; }
        public ChaosMigrationState MigrationState { get; set; }
    }
}
