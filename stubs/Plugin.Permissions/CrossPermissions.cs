// Stand-in for Plugin.Permissions 3.x (namespace Plugin.Permissions): the entry point the app calls.
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        /// <summary>
        /// The in-memory device permissions; a host may put its own in place.
        /// </summary>
        public static IPermissions Current { get; set; } = new PermissionsImplementation();
    }
}
