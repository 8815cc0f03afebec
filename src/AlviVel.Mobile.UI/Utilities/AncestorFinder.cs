using AlviVel.Maybe;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Utilities
{
    public static class AncestorFinder
    {
        /// <summary>
        /// The nearest parent, grandparent and so on of the element that is a T; Nothing if none
        /// is.
        /// </summary>
        public static Maybe<T> GetFirstAncestorOfType<T>(Element element) where T : Element
        {
            for (var parent = element?.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is T ancestor)
                {
                    return ancestor;
                }
            }

            return Maybe<T>.Nothing;
        }
    }
}
