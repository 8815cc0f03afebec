using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme.Library
{
    /// <summary>
    /// The theme colours under the Theme.Library namespace, which the library dictionaries and
    /// their code use; the values are those of Theme.Colours.
    /// </summary>
    public static class Colours
    {
        public static Color White => Theme.Colours.White;
        public static Color LightGrey => Theme.Colours.LightGrey;
        public static Color DarkGrey => Theme.Colours.DarkGrey;
        public static Color PPOrange => Theme.Colours.PPOrange;
    }
}
