// Stand-in for Xam.Plugin.Media 4.x (namespace Plugin.Media.Abstractions): how a photo is taken and stored.
namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        /// <summary>
        /// Folder, under the app's storage, the photo is saved in.
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// File name of the photo.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Whether a copy also goes to the device's photo album.
        /// </summary>
        public bool SaveToAlbum { get; set; }
    }
}
