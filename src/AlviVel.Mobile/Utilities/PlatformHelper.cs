namespace AlviVel.Mobile.Utilities
{
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// Platform helper.
    /// </summary>
    public static class PlatformHelper
    {
        /// <summary>
        /// Runs action based on platform iOS and android.
        /// </summary>
        /// <param name="iOS">iOS platform action.</param>
        /// <param name="android">Android platform action.</param>
        /// <typeparam name="T">Platform resulting type.</typeparam>
        public static T ForPlatform<T>(T iOS, T android)
        {
            T platformItem;
            // Only "Android" and "iOS" are recognised; any other platform throws. Both arguments
            // are evaluated before the call, so values for the unused platform are still built.
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    platformItem = android;
                    break;
                case "iOS":
                    platformItem = iOS;
                    break;
                default:
                    throw new Exception("Device platform " + Device.RuntimePlatform + " not supported");
            }

            return platformItem;
        }

        /// <summary>
        /// Fors the platform.
        /// </summary>
        /// <returns>The type T.</returns>
        /// <param name="iOS">Platform iOS type</param>
        /// <param name="android">Platform Android type</param>
        /// <param name="other">Value for any other platform</param>
        /// <typeparam name="T">This is a return type that differs.</typeparam>
        public static T ForPlatform<T>(T iOS, T android, T other)
        {
            T result;
            // Any platform other than Android or iOS gets "other" instead of an exception.
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    result = android;
                    break;
                case "iOS":
                    result = iOS;
                    break;
                default:
                    result = other;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Android.
        /// </summary>
        /// <value><c>true</c> if this instance is Android; otherwise, <c>false</c>.</value>
        public static bool IsAndroid => Device.RuntimePlatform == "Android";

        /// <summary>
        /// Gets a value indicating whether this instance is IO.
        /// </summary>
        /// <value><c>true</c> if this instance is IO; otherwise, <c>false</c>.</value>
        public static bool IsIOS => Device.RuntimePlatform == "iOS";

        /// <summary>
        /// Gets a value indicating whether this instance is tablet.
        /// </summary>
        /// <value><c>true</c> if this instance is tablet; otherwise, <c>false</c>.</value>
        public static bool IsTablet => Device.Idiom != TargetIdiom.Phone;
    }
}
