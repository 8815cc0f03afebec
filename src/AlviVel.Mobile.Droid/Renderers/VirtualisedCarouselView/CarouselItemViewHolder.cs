/*
 * Holds one CarouselViewCell for the RecyclerView and turns a click on that cell into a call to
 * the listener with the holder's current layout position. The click subscription made in the
 * constructor is removed again in Dispose.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace AlviVel.Mobile.Droid.Renderers.VirtualisedCarouselView
{
    public class CarouselItemViewHolder : RecyclerView.ViewHolder
    {
        private bool disposed;
        private Action<int> clickHandler;
        private CarouselViewCell carouselViewCell;

        public CarouselViewCell CarouselViewCell
        {
            get => carouselViewCell;

            private set => carouselViewCell = value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                // The flag makes a second Dispose(true) skip the unsubscribe and go straight to
                // the base.
                disposed = true;

                if (carouselViewCell != null)
                {
                    carouselViewCell.Click -= ItemViewClick;
                    carouselViewCell = null;
                    clickHandler = null;
                }

            }

            base.Dispose(disposing);
        }

        public CarouselItemViewHolder(CarouselViewCell itemView, Action<int> listener) : base(itemView)
        {
            carouselViewCell = itemView;
            clickHandler = listener;
            itemView.Click += ItemViewClick;
        }

        public CarouselItemViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private void ItemViewClick(object sender, EventArgs e)
        {
            // LayoutPosition is the holder's position as of the last completed layout pass, and
            // that index is what the listener receives.
            clickHandler(LayoutPosition);
        }
    }
}
