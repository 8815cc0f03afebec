/*
 * Contract that resolves a dogs title asynchronously and takes a fallback string as input.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Pack
{
    public interface IAreaTitleService
    {
        public Task<string> GetDogsTitle(string fallback);
    }
}
