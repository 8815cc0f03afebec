// Stands in for Xamarin.Essentials Permissions: the headless device grants what the app asks for.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Permissions
    {
        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> RequestAsync();
        }

        /// <summary>The camera stand-in is always there, so the request is granted.</summary>
        public class Camera : BasePermission
        {
            public override Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }
    }

    public enum PermissionStatus
    {
        Granted
    }
}
