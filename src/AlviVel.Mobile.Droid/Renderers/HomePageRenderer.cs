/*
 * Customises the bottom tab bar of a Forms TabbedPage on Android. On first attach it walks two
 * levels of the renderer's view tree to find the BottomNavigationView and sets its text styles. It
 * also clears the icon tint so the tab images keep their own colours. After every element change
 * it inserts a shadow view above the tab bar. This relies on the bar being the second child of the
 * first child ViewGroup.
 */
using Android.Content;
using Android.Views;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class HomePageRenderer : TabbedPageRenderer
    {
        public HomePageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TabbedPage> e)
        {
            base.OnElementChanged(e);

            // Remove the tinting of the bottom tab bar images
            if (e.OldElement == null && e.NewElement != null)
            {
                // Only children and grandchildren of the renderer's ViewGroup are searched. A bar
                // nested any deeper is not found.
                for (var i = 0; i <= ViewGroup.ChildCount - 1; i++)
                {
                    if (ViewGroup.GetChildAt(i) is ViewGroup nViewGroup)
                    {
                        for (var j = 0; j <= nViewGroup.ChildCount - 1; j++)
                        {
                            if (nViewGroup.GetChildAt(j) is BottomNavigationView bottomBarView)
                            {
                                bottomBarView.ItemTextAppearanceActive = AlviVel.Mobile.Resource.Style.BottomTabBarText;
                                bottomBarView.ItemTextAppearanceInactive = AlviVel.Mobile.Resource.Style.BottomTabBarTextDeselected;
                                // A null tint list stops Material from recolouring the icons, so
                                // the selected and unselected images show as drawn.
                                bottomBarView.ItemIconTintList = null;
                            }
                        }
                    }
                }
            }
            
            // This runs on every OnElementChanged call, not only on first attach.
            AddShadowAboveTabBar();
        }

        private void AddShadowAboveTabBar()
        {
            // If the expected layout is not found, nothing is added.
            if (GetChildAt(0) is not ViewGroup rootView)
            {
                return;
            }
            if (rootView.GetChildAt(1) is not BottomNavigationView bottomNavigationView)
            {
                return;
            }
            var shadow = Android.Views.LayoutInflater.From(Context).Inflate(Resource.Layout.homepage_bar_shadow, null);
            // The shadow spans the full width and is 15 raw pixels tall. The value is not
            // converted from dp, so its apparent size varies with screen density.
            var layoutParams = new Android.Widget.RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 15);
            layoutParams.AddRule(Android.Widget.LayoutRules.Above, bottomNavigationView.Id);
            // The view goes in at index 2, after the existing children. The Above rule requires a
            // RelativeLayout parent and places the shadow directly over the bar.
            rootView.AddView(shadow, 2, layoutParams);
        }
    }
}
