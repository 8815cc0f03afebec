// Stand-in for the PCLStorage package: folders and files on the .NET file system.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();
    }

    /// <summary>
    /// Local storage is a folder named after the running program under the user's local
    /// application data folder (the temporary folder when there is none).
    /// </summary>
    internal class LocalFileSystem : IFileSystem
    {
        public IFolder LocalStorage
        {
            get
            {
                var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.GetTempPath();
                }

                var path = Path.Combine(root, AppDomain.CurrentDomain.FriendlyName);
                Directory.CreateDirectory(path);
                return new LocalFolder(path);
            }
        }
    }

    internal class LocalFolder : IFolder
    {
        private readonly string _path;

        public LocalFolder(string path)
        {
            _path = path;
        }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = Path.Combine(_path, desiredName);
            if (Directory.Exists(path))
            {
                if (option == CreationCollisionOption.FailIfExists)
                {
                    throw new IOException($"The folder {path} already exists.");
                }

                // Any other option, GenerateUniqueName included, opens the existing folder here,
                // where PCLStorage would create one under a new name.
                if (option == CreationCollisionOption.ReplaceExisting)
                {
                    Directory.Delete(path, true);
                }
            }

            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFile> GetFileAsync(string name)
        {
            var path = Path.Combine(_path, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException($"The file {path} does not exist.", path);
            }

            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = Path.Combine(_path, desiredName);
            Directory.CreateDirectory(_path);
            if (File.Exists(path))
            {
                if (option == CreationCollisionOption.FailIfExists)
                {
                    throw new IOException($"The file {path} already exists.");
                }

                // GenerateUniqueName likewise opens the existing file here.
                if (option == CreationCollisionOption.ReplaceExisting)
                {
                    File.Create(path).Dispose();
                }
            }
            else
            {
                File.Create(path).Dispose();
            }

            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            var path = Path.Combine(_path, name);
            return Task.FromResult(File.Exists(path) ? ExistenceCheckResult.FileExists
                : Directory.Exists(path) ? ExistenceCheckResult.FolderExists
                : ExistenceCheckResult.NotFound);
        }
    }

    internal class LocalFile : IFile
    {
        private readonly string _path;

        public LocalFile(string path)
        {
            _path = path;
        }

        public Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            Stream stream = fileAccess == FileAccess.Read
                ? new FileStream(_path, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read)
                : new FileStream(_path, FileMode.Open, System.IO.FileAccess.ReadWrite, FileShare.None);
            return Task.FromResult(stream);
        }
    }
}
