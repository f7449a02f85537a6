/*
 * Points a tour at a panorama by Guid, with Index giving its position.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Eltador.Panorama.Dto
{
    public class ReferencePanorama
    {
        [Required] public Guid Guid { get; set; }
        [Required] public int Index { get; set; }
    }
}
