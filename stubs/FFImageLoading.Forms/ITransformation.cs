// Stand-in for Xamarin.FFImageLoading (namespace FFImageLoading.Work): a change applied to an image as it loads; the app only lists them on an image.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
