// Stand-in for Plugin.Permissions 3.x (namespace Plugin.Permissions.Extensions): the app imports this namespace but uses no type from it, so it holds one internal marker type.
namespace Plugin.Permissions.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
