/*
 * Calls the Community Toolkit initialiser when asked, through a single instance method.
 */
using Xamarin.Essentials;

namespace Xamarin.CommunityToolkit.Initializer
{
    internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
#warning Workaround for https://github.com/xamarin/XamarinCommunityToolkit/issues/401
            Xamarin.CommunityToolkit.Helpers.XCT.Init();
        }
    }
}
