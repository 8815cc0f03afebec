// Stand-in for Plugin.Permissions 3.x (namespace Plugin.Permissions.Abstractions): where a permission stands.
namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        /// <summary>
        /// Not asked for yet.
        /// </summary>
        Unknown,
        Denied,
        Granted
    }
}
