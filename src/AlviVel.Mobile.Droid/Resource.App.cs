/*
 * Re-exposes, under AlviVel.Mobile.Droid.Resource, the generated resource ids the Android head
 * refers to. Code in this namespace can then write Resource.Layout.Toolbar and get the id from the
 * root-namespace Resource class the build generates.
 */
namespace AlviVel.Mobile.Droid
{
    /// <summary>
    /// The app resources the head's code names, with the ids the Android build generates for
    /// Resources/ (class AlviVel.Mobile.Resource, the project's root namespace).
    /// </summary>
    public partial class Resource
    {
        public partial class Style
        {
            /// <summary>
            /// Each member is const, so callers compile in the value and the right side must itself
            /// be a compile-time constant from the generated class; global:: makes the name resolve
            /// from the root namespace, whatever nested Resource type is in scope here.
            /// </summary>
            public const int Primary = global::AlviVel.Mobile.Resource.Style.Primary;
        }

        public partial class Layout
        {
            public const int Tabbar = global::AlviVel.Mobile.Resource.Layout.Tabbar;
            public const int Toolbar = global::AlviVel.Mobile.Resource.Layout.Toolbar;
            public const int homepage_bar_shadow = global::AlviVel.Mobile.Resource.Layout.homepage_bar_shadow;
        }

        public partial class Animation
        {
            /// <summary>
            /// Slide animations, one for each direction in and out on each side.
            /// </summary>
            public const int animationSlideInLeft = global::AlviVel.Mobile.Resource.Animation.animationSlideInLeft;
            public const int animationSlideOutLeft = global::AlviVel.Mobile.Resource.Animation.animationSlideOutLeft;
            public const int animationSlideInRight = global::AlviVel.Mobile.Resource.Animation.animationSlideInRight;
            public const int animationSlideOutRight = global::AlviVel.Mobile.Resource.Animation.animationSlideOutRight;
        }

        public partial class Mipmap
        {
            /// <summary>
            /// Map pin and location dot bitmaps.
            /// </summary>
            public const int green_paw_walk_start_pin = global::AlviVel.Mobile.Resource.Mipmap.green_paw_walk_start_pin;
            public const int blue_paw_walk_end_pin = global::AlviVel.Mobile.Resource.Mipmap.blue_paw_walk_end_pin;
            public const int stale_pin = global::AlviVel.Mobile.Resource.Mipmap.stale_pin;
            public const int blueDotWithWhiteBorder = global::AlviVel.Mobile.Resource.Mipmap.blueDotWithWhiteBorder;
        }
    }
}
