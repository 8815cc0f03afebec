/*
 * Requests a Plugin.Permissions permission and returns a bool result asynchronously.
 */
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace AlviVel.Mobile.UI.Services.ServiceChecker
{
    public interface ISystemServiceRequester
    {
        Task<bool> RequestPermission(Permission permission);
    }
}
