/*
 * Adds extra space before the first carousel item and after the last one, leaving the items in
 * between with the base offsets.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;

namespace AlviVel.Mobile.Droid.Renderers.VirtualisedCarouselView
{
    public class CarouselViewCellOffsetDecoration : RecyclerView.ItemDecoration
    {
        private readonly int preOffset;
        private readonly int postOffset;

        public CarouselViewCellOffsetDecoration(int preItemOffset, int postItemOffset)
        {
            preOffset = preItemOffset;
            postOffset = postItemOffset;
        }

        public CarouselViewCellOffsetDecoration(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            // The base call zeroes outRect, so only the sides set below differ from zero.
            base.GetItemOffsets(outRect, view, parent, state);

            // Example with 5 items: position 0 gets Left = preOffset, position 4 gets Right =
            // postOffset, and positions 1 to 3 keep zero offsets.
            if (parent.GetChildAdapterPosition(view) == 0)
            {
                outRect.Left = preOffset;
            }
            else if (parent.GetChildAdapterPosition(view) == parent.GetAdapter().ItemCount - 1)
            {
                outRect.Right = postOffset;
            }
        }

    }
}
