// Stands in for Xamarin.Essentials Launcher: prints what it was asked to open to standard output.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(ToUri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Open(uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            Console.Out.WriteLine("[open] file");
            return Task.CompletedTask;
        }

        public static Task<bool> CanOpenAsync(string uri) => CanOpenAsync(ToUri(uri));

        public static Task<bool> CanOpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            // Every non-null URI counts as openable here, whereas Xamarin.Essentials asks the
            // platform whether an app can handle it.
            return Task.FromResult(true);
        }

        public static Task<bool> TryOpenAsync(string uri) => TryOpenAsync(ToUri(uri));

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Open(uri);
            return Task.FromResult(true);
        }

        private static Uri ToUri(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));

            return new Uri(uri);
        }

        private static void Open(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            Console.Out.WriteLine("[open] " + (uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString));
        }
    }
}
