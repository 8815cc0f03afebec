/*
 * Launcher contract mirroring the Xamarin.Essentials Launcher: open a URI or file request, check
 * whether a URI can be opened, or try opening and get a bool back.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.UI.OpenUrl
{
    public interface ILauncher
    {
        Task OpenAsync(Uri uri);
        Task OpenAsync(string uri);
        Task OpenAsync(OpenFileRequest request);
        Task<bool> CanOpenAsync(Uri uri);
        Task<bool> CanOpenAsync(string uri);
        Task<bool> TryOpenAsync(Uri uri);
        Task<bool> TryOpenAsync(string uri);
    }
}
