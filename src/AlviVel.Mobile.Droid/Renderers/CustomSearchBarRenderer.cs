/*
 * On first attach, if the device runs Android API level 24, the search bar's HeightRequest is
 * fixed at 42. On other API levels the element's own height is kept.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Renderers
{
	public class CustomSearchBarRenderer : SearchBarRenderer
	{
		public CustomSearchBarRenderer(Context context) : base(context)
		{

		}

		protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
		{
			base.OnElementChanged(e);

			if (e.OldElement != null || Element == null)
				return;

            if ((int)Build.VERSION.SdkInt == 24)
                Element.HeightRequest = 42;
		}
	}
}
