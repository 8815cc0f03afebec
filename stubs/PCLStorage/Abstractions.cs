// Stand-in for the PCLStorage package: the file system contracts the code uses.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public interface IFolder
    {
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);

        /// <summary>
        /// Throws when the file does not exist.
        /// </summary>
        Task<IFile> GetFileAsync(string name);

        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);

        Task<ExistenceCheckResult> CheckExistsAsync(string name);
    }

    public interface IFile
    {
        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    public enum FileAccess
    {
        Read,
        ReadAndWrite
    }

    public enum ExistenceCheckResult
    {
        NotFound,
        FileExists,
        FolderExists
    }

    /// <summary>
    /// What to do when the file or folder being created already exists.
    /// </summary>
    public enum CreationCollisionOption
    {
        FailIfExists,
        ReplaceExisting,
        OpenIfExists
    }
}
