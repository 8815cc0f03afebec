// Stands in for Xamarin.Essentials OpenFileRequest: the app only passes it through to Launcher.
namespace Xamarin.Essentials
{
    public class OpenFileRequest
    {
    }
}
