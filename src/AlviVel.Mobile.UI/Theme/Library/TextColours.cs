using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme.Library
{
    /// <summary>
    /// The text colours under the Theme.Library namespace, which the library dictionaries and
    /// their code use; the values are those of Theme.TextColours.
    /// </summary>
    public static class TextColours
    {
        public static Color NormalText => Theme.TextColours.NormalText;
        public static Color ReversedNormalText => Theme.TextColours.ReversedNormalText;
    }
}
