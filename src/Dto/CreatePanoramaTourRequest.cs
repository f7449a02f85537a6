/*
 * Request body for creating a tour from indexed reference panoramas, optionally under a parent
 * Guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Eltador.Panorama.Dto
{
    public class CreatePanoramaTourRequest
    {
        [Required] public ICollection<ReferencePanorama> ReferencePanoramas { get; set; }
        /// <summary>
        /// Under DataAnnotations validation, [Required] on a string also rejects empty and
        /// whitespace-only values.
        /// </summary>
        [Required] public string Name { get; set; }
        public TourMode TourMode { get; set; }
        public Guid? ParentGuid { get; set; }
    }
}
