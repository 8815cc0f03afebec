/*
 * Declares directory creation and a lookup that returns an array of file names matching a search
 * pattern under a path.
 */
namespace AlviVel.Mobile.UI.Services.FileSystem
{
    public interface IFileSystem
    {
        void CreateDirectory(string path);
        string[] GetFileNamesFromSearchPattern(string path, string searchPattern);
    }
}
