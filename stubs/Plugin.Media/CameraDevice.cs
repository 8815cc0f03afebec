// Stand-in for Xam.Plugin.Media 4.x (namespace Plugin.Media.Abstractions): which camera takes the photo.
namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear,
        Front
    }
}
