// Stand-in for Plugin.Permissions 3.x (namespace Plugin.Permissions.Abstractions): the runtime permissions the app asks for.
namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location
    }
}
