/*
 * A thin adapter that passes each ILauncher call straight to the static Xamarin.Essentials
 * Launcher. This lets services such as OpenUrlService take the launcher as a constructor
 * dependency instead of calling the static API.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.UI.OpenUrl
{
    public class XamarinEssentialsLauncher : ILauncher
    {
        public async Task OpenAsync(Uri uri) => await Launcher.OpenAsync(uri);

        public async Task OpenAsync(string uri)  => await Launcher.OpenAsync(uri);
        
        public async Task OpenAsync(OpenFileRequest request) => await Launcher.OpenAsync(request);

        public async Task<bool> CanOpenAsync(Uri uri) => await Launcher.CanOpenAsync(uri);

        public async Task<bool> CanOpenAsync(string uri) => await Launcher.CanOpenAsync(uri);

        /// <summary>
        /// TryOpenAsync reports through its bool whether the URI could be opened.
        /// </summary>
        public async Task<bool> TryOpenAsync(Uri uri) => await Launcher.TryOpenAsync(uri);

        public async Task<bool> TryOpenAsync(string uri) => await Launcher.TryOpenAsync(uri);
    }
}
