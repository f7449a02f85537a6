/*
 * Error detail for a conflict on Guid, pairing the stored server state with the metadata that
 * clashed.
 */
using System;

namespace Eltador.Panorama.Dto.Errors
{
    public class AccountPanoramaConflictErrorContext
    {
        public Guid Guid { get; set; }
        public AccountPanoramaServerStateData ExistingValue { get; set; }
        
        public AccountPanoramaMetaData ConflictValue { get; set; }
    }
}
