/*
 * Saves PDF content under a name and returns a string result asynchronously.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Utilities
{
    public interface IPdfStorage
    {
        Task<string> Save(string name, byte[] content);
    }
}
