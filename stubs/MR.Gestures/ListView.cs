// Stand-in for MR.Gestures (package MR.Gestures): a Xamarin.Forms ListView; the app uses no gesture of it.
using Xamarin.Forms;

namespace MR.Gestures
{
    public class ListView : Xamarin.Forms.ListView
    {
        public ListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
