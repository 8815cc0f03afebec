/*
 * Picks a value by the running platform and exposes platform and idiom flags. The two-value
 * ForPlatform throws for anything other than Android or iOS, while the three-value overload falls
 * back to its third argument instead.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Utilities
{
    public static class PlatformHelper
    {
        public static T ForPlatform<T>(T iOS, T android)
        {
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    return android;
                case "iOS":
                    return iOS;
            }

            throw new System.Exception($"Device platform {Device.RuntimePlatform} not supported");
        }

        public static T ForPlatform<T>(T iOS, T android, T other)
        {
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    return android;
                case "iOS":
                    return iOS;
                default:
                    return other;
            }
        }

        public static bool IsAndroid => Device.RuntimePlatform == Device.Android;
        public static bool IsIOS => Device.RuntimePlatform == Device.iOS;
        /// <summary>
        /// True on any idiom other than Phone, so desktop, TV and watch idioms also count as tablet
        /// here.
        /// </summary>
        public static bool IsTablet => Device.Idiom != TargetIdiom.Phone;
    }
}
