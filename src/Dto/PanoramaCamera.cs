/*
 * Camera pose: position X, Y, Z and orientation Roll, Pitch, Yaw, all as floats.
 */
namespace Eltador.Panorama.Dto
{
    public class PanoramaCamera
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Roll { get; set; }
        public float Pitch { get; set; }
        public float Yaw { get; set; }
    }
}
