/*
 * Connects the carousel's RecyclerView to callbacks supplied by its owner: creating cells, binding
 * them to an index, counting items and handling taps all go through the delegates passed to the
 * constructor. Each created view holder wraps a new cell and routes its clicks back through
 * OnClick to the tap callback.
 */
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;

namespace AlviVel.Mobile.Droid.Renderers.VirtualisedCarouselView
{
    public class CarouselViewAdapter : RecyclerView.Adapter
    {
        public delegate void BindViewCell(CarouselViewCell viewCell, int index);
        public delegate CarouselViewCell CreateViewCell();
        public delegate int GetItemCount();
        public delegate void ItemTapped(int index);

        private readonly CreateViewCell createViewCell;
        private readonly BindViewCell bindViewCell;
        private readonly GetItemCount getItemCount;
        private readonly ItemTapped itemTapped;

        public CarouselViewAdapter(CreateViewCell createViewCell, BindViewCell bindViewCell,
            GetItemCount itemCount, ItemTapped itemTapped)
        {
            this.createViewCell = createViewCell;
            this.bindViewCell = bindViewCell;
            this.getItemCount = itemCount;
            this.itemTapped = itemTapped;
        }

        public CarouselViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // viewType is ignored, so every holder wraps the same kind of cell from
            // createViewCell.
            return new CarouselItemViewHolder(createViewCell(), OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as CarouselItemViewHolder;

            bindViewCell(viewHolder.CarouselViewCell, position);
        }

        /// <summary>
        /// Evaluated on each access, so the count follows whatever the callback returns at that
        /// moment.
        /// </summary>
        public override int ItemCount => getItemCount();

        private void OnClick(int position)
        {
            itemTapped(position);
        }

    }
}
