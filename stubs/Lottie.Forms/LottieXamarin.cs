// Stand-in for the LottieXamarin namespace of the Lottie packages: the app imports it but uses no type from it, so it holds one internal marker type.
namespace LottieXamarin
{
    internal static class NamespaceMarker
    {
    }
}
