using Xamarin.Essentials;
using AlviVel.Mobile.UI.Utilities;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Hands the saved PDF to the device's PDF viewer, through Xamarin.Essentials' file provider.
    /// </summary>
    public class PdfDisplayHelper : IPdfDisplayHelper
    {
        public void Display(string path)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
                await Launcher.OpenAsync(new OpenFileRequest(System.IO.Path.GetFileName(path), new ReadOnlyFile(path, "application/pdf"))));
        }
    }
}
