/*
 * Synchronously deletes the file at the given path and returns nothing.
 */
namespace AlviVel.Common.Storage
{
    public interface IFileDeleter
    {
        void Delete(string path);
    }
}
