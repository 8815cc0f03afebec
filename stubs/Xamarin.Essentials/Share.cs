// Stands in for Xamarin.Essentials Share: prints the shared text to standard output.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // Subject is dropped here, while Xamarin.Essentials passes it to the share sheet.
            var parts = new[] { request.Title, request.Text, request.Uri }
                .Where(part => !string.IsNullOrEmpty(part));
            Console.Out.WriteLine("[share] " + string.Join(" ", parts));
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Subject { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }
}
