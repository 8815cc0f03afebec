using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme.Library
{
    /// <summary>
    /// The brand values under the Theme.Library namespace, which the library dictionaries and
    /// their code use; the values are those of Theme.Brand.
    /// </summary>
    public static class Brand
    {
        public static Color LightGrey => Theme.Brand.LightGrey;
        public static Color MediumGrey => Theme.Brand.MediumGrey;
        public static Color DarkOrange => Theme.Brand.DarkOrange;
        public static Color PrimaryButton => Theme.Brand.PrimaryButton;
        public static string UbuntuLight => Theme.Brand.UbuntuLight;
        public static string UbuntuRegular => Theme.Brand.UbuntuRegular;
        public static string UbuntuBold => Theme.Brand.UbuntuBold;
    }
}
