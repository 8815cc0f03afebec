// Stand-in for Xamarin.CommunityToolkit (package Xamarin.CommunityToolkit): the toolkit's start-up call.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        /// <summary>
        /// The app calls this once at start so that the toolkit's assembly is loaded; calling it
        /// does that, and the stand-in has nothing else to prepare.
        /// </summary>
        public static void Init()
        {
        }
    }
}
