/*
 * Deletes a file, retrying twice through Polly when File.Delete throws, so up to three attempts
 * run before the exception escapes.
 */
using System;
using System.IO;
using Polly;

namespace AlviVel.Common.Storage
{
    public class FileDeleter : IFileDeleter
    {
        public void Delete(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof (path), "[NullGuard] path is null.");
            }
            Polly.Policy.Handle<Exception>().Retry(2).Execute((Action) (() => File.Delete(path)));
        }
    }
}
