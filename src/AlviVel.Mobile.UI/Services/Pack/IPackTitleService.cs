/*
 * Contract that asynchronously returns the pack area title, given a fallback string.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Pack
{
    public interface IPackTitleService
    {
        Task<string> GetPackAreaTitle(string fallback);
    }
}
