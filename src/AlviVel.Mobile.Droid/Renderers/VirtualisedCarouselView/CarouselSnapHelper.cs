/*
 * Snaps the carousel one page at a time like PagerSnapHelper, but shifts every snap horizontally
 * by an amount derived from the pre and post item offsets, and reports the snapped adapter
 * position through the callback.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;

namespace AlviVel.Mobile.Droid.Renderers.VirtualisedCarouselView
{
    public class CarouselSnapHelper : PagerSnapHelper
    {
        public delegate void PositionUpdated(int index);

        private readonly PositionUpdated positionUpdated;
        private int preOffset;
        private int postOffset;

        public CarouselSnapHelper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public CarouselSnapHelper(PositionUpdated positionUpdated, int preItemOffset = 0, int postItemOffset = 0)
        {
            this.positionUpdated = positionUpdated;
            SetItemOffset(preItemOffset, postItemOffset);
        }

        public void SetItemOffset(int preItemOffset, int postItemOffset)
        {
            preOffset = preItemOffset;
            postOffset = postItemOffset;
        }

        public override int[] CalculateDistanceToFinalSnap(RecyclerView.LayoutManager layoutManager,
            View targetView)
        {
            var baseValue = base.CalculateDistanceToFinalSnap(layoutManager, targetView);

            // Example: pre 40 and post 20 give 30 - 40 = -10, which is added to the horizontal
            // distance; equal offsets give 0; integer division drops the half, so pre 0 and post 5
            // give 2.
            var otherOffset = (preOffset + postOffset) / 2 - preOffset;
            baseValue[0] += otherOffset;

            positionUpdated?.Invoke(layoutManager.GetPosition(targetView));

            return baseValue;
        }
    }
}
