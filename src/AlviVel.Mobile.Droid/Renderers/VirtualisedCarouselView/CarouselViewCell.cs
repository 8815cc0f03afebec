/*
 * Hosts a single content view and stretches it to fill the cell. SetContent replaces any previous
 * child, and OnLayout sizes that child to the cell's own width and height.
 */
using Android.Content;
using Android.Views;
using System;

namespace AlviVel.Mobile.Droid.Renderers.VirtualisedCarouselView
{
    public class CarouselViewCell : ViewGroup
    {
        private View innerView;

        public CarouselViewCell(Context context) : base(context) { }

        public CarouselViewCell(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (innerView != null)
            {
                innerView.LayoutParameters = new ViewGroup.LayoutParams(Width, Height);
                innerView.Layout(0, 0, Width, Height);
            }
        }

        public void SetContent(View content)
        {
            // Clearing first keeps at most one child; passing null leaves the cell empty.
            RemoveAllViews();

            innerView = content;

            if (innerView != null)
            {
                AddView(content);
            }
        }

    }
}
