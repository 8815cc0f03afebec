/*
 * Writes image bytes to a file path under one static semaphore with a count of one and a ten
 * second timeout, so writes from every instance run one at a time.
 */
using System;
using System.IO;
using System.Threading;
using AlviVel.Common.Locking;

namespace AlviVel.Mobile.UI.Services.Images.Saver {
    public class LocalImageSaver : IImageSaver
    {
        private static readonly SemaphoreSlimOperations SemaphoreSlimOperations = new SemaphoreSlimOperations(new SemaphoreSlim(1, 1), TimeSpan.FromSeconds(10));

        public void SaveImage(string path, Image image)
        {
            SemaphoreSlimOperations
                .TryThenRelease(
                    () =>
                    {
                        // Creates the file, or replaces one already at the path.
                        File.WriteAllBytes(path, image.Raw);

                    });
        }
    }
}
