/*
 * Wraps the Xamarin Community Toolkit initialisation call in one method.
 */
using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
    internal sealed class XCTInitCaller
    {
        public void CallInit()
            => XCT.Init();
    }
}
