// Stand-in for Xam.Plugin.Media 4.x (namespace Plugin.Media.Abstractions): the device's camera and photo picker.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        /// <summary>
        /// Takes a photo; null when the user cancels.
        /// </summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        /// <summary>
        /// Lets the user pick a photo; null when the user cancels.
        /// </summary>
        Task<MediaFile> PickPhotoAsync();
    }
}
