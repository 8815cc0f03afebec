using System.Reflection;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.UI.Droid.Utils
{
    /// <summary>
    /// What the app's own page renderers need from Xamarin.Forms that Forms keeps internal.
    /// </summary>
    public static class RendererExtensions
    {
        private static readonly MethodInfo FormsSendViewInitialized =
            typeof(Forms).GetMethod("SendViewInitialized", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Makes the renderer registered for the element's type, for the given context.
        /// </summary>
        public static IVisualElementRenderer CreateRenderer(this VisualElement element, Context context)
        {
            return Platform.CreateRendererWithContext(element, context);
        }

        /// <summary>
        /// Raises Forms.ViewInitialized for the element and its native view, as Forms' own renderers
        /// do once their view exists.
        /// </summary>
        public static void SendViewInitialized(this VisualElement element, global::Android.Views.View nativeView)
        {
            FormsSendViewInitialized?.Invoke(null, new object[] { element, nativeView });
        }
    }
}
