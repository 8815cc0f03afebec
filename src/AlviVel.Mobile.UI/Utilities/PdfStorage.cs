/*
 * Writes PDF bytes to "<name>.pdf" in the local application data folder, overwriting any file of
 * that name, and returns the full path for display.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Utilities
{
    public class PdfStorage : IPdfStorage
    {
        public async Task<string> Save(string name, byte[] content)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var path = Path.Combine(folder, $"{name}.pdf");

            await File.WriteAllBytesAsync(path, content);

            return path;
        }
    }
}
