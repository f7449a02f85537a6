/*
 * Body posted by MigrateAsync, carrying a DeletionGuid, the panorama's project, title, size and
 * camera, and raw thumbnail bytes in Thubmnail.
 */
using System;

namespace Eltador.Panorama.Dto
{
    public class MigrationRequest
    {
        // Panorama Data
        public Guid DeletionGuid { get; set; }
        public string ProjectName { get; set; }
        public string Title { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public PanoramaCamera Camera { get; set; }
        public byte[] Thubmnail { get; set; }
    }
}
