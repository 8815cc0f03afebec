// Stand-in for ZXing.Net.Mobile (namespace ZXing.Mobile): a resolution the camera offers.
namespace ZXing.Mobile
{
    public class CameraResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}
