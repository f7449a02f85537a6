/*
 * Error detail naming the panorama and the image type that was not found.
 */
using System;

namespace Eltador.Panorama.Dto.Errors
{
    public class ImageNotFoundErrorContext
{
    public Guid PanoramaGuid { get; set; }
    public string ImageType { get; set; }
}
}
