/*
 * Renders the virtualised carousel as a horizontal Android RecyclerView whose cells are built from
 * the element's items or templates. Size and inset changes feed pixel sizes into
 * InitializeNativeView, which rebuilds the recycler, adapter and snap helper; the adapter calls
 * back into CreateViewCell, BindViewCell, GetItemCount and ItemTapped. Setting Element.Position
 * scrolls through SetContentOffset, while the snap helper reports settled indices through
 * PositionUpdated. Nothing is built until the element has a positive width and height.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.Utilities.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Xamarin.Forms.View;
using ViewGroup = Android.Views.ViewGroup;

namespace AlviVel.Mobile.Droid.Renderers.VirtualisedCarouselView
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class CarouselViewRenderer : ViewRenderer<UI.Controls.VirtualisedCarouselView, RecyclerView>
    {
        /// <summary>
        /// elementWidth and elementHeight hold the element size in device pixels, set from Bounds
        /// through Context.ToPixels; both stay zero until a size change with positive height
        /// arrives.
        /// </summary>
        int elementWidth;
        int elementHeight;
        /// <summary>
        /// Insets after SetInsets has clamped them, in pixels; used for the cell width, the snap
        /// helper and the non-animated scroll offset.
        /// </summary>
        int itemPreInset;
        int itemPostInset;
        int adjustedItemWidth;
        int adjustedItemHeight;
        bool disposed;
        /// <summary>
        /// True only while PositionUpdated writes Element.Position.
        /// </summary>
        bool ignorePositionUpdates;
        bool scrollChangeAnimated;
        CarouselViewAdapter carouselViewAdapter;
        CarouselViewCellOffsetDecoration carouselViewCellOffsetDecoration;
        CarouselSnapHelper carouselSnapHelper;
        RecyclerView recyclerView;

        CarouselViewCell CreateViewCell()
        {
            // This call is made on the visible portion of the screen, but we actually bind the properties in BindViewCell 
            CarouselViewCell viewCell = new CarouselViewCell(Context)
            {
                LayoutParameters = new RecyclerView.LayoutParams(adjustedItemWidth, adjustedItemHeight)
            };

            viewCell.Layout(0, 0, adjustedItemWidth, adjustedItemHeight);
            return viewCell;
        }

        void BindViewCell(CarouselViewCell viewCell, int index)
        {
            if (Element == null)
            {
                return;
            }

            // If ItemsSource is null, itemAtIndex is null and the ItemTemplate branch below is
            // taken.
            var itemAtIndex = Element?.ItemsSource?.Cast<object>().ElementAt(index);

            ViewCell cell = default;
            View view;
            // An item that is itself a DataTemplate is instantiated, an item that is a View is
            // used as is, and any other item goes through ItemTemplate or its selector.
            if (itemAtIndex is DataTemplate template)
            {
                view = ((ViewCell)template.CreateContent()).View;
            }
            else if (itemAtIndex is View contentView)
            {
                view = contentView;
            }
            else
            {
                if (Element?.ItemTemplate is DataTemplateSelector selector)
                {
                    cell = (ViewCell)selector.SelectTemplate(itemAtIndex, Element).CreateContent();
                }
                else
                {
                    cell = (ViewCell)Element.ItemTemplate.CreateContent();
                }

                view = cell.View;
            }

            Element.SetupContent(view, index);
            var nativeView = Platform.CreateRendererWithContext(view, Context);
            // Only items built from ItemTemplate get a binding context and appearing call.
            if (cell != null)
            {
                cell.BindingContext = itemAtIndex;
            }

            // The Forms view is laid out in device-independent units while the native view below
            // uses pixels: a 1000-pixel cell at density 2.5 becomes 400 units here.
            view.Layout(new Rectangle(0, 0, Context.FromPixels(adjustedItemWidth), Context.FromPixels(adjustedItemHeight)));

            nativeView.View.LayoutParameters = new RecyclerView.LayoutParams(adjustedItemWidth, adjustedItemHeight);
            nativeView.View.Layout(0, 0, adjustedItemWidth, adjustedItemHeight);
            nativeView.Tracker.UpdateLayout();

            viewCell.SetContent(nativeView.View);

            cell?.SendAppearing();
        }

        int GetItemCount()
        {
            // Counts only sources implementing ICollection; a null source or a plain enumerable
            // gives the adapter a count of zero.
            return (Element.ItemsSource as ICollection)?.Count ?? 0;
        }
        
        public CarouselViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnAttachedToWindow()
        {
            // Before any native control exists, sizes are computed from the current Bounds, which
            // also runs InitializeNativeView if the height is already positive.
            if (Control == null)
            {
                ElementSizeChanged(Element, null);
            }

            base.OnAttachedToWindow();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<UI.Controls.VirtualisedCarouselView> e)
        {
            base.OnElementChanged(e);

            // On replacement, handlers are removed from Element's size and collection events,
            // returning early if Element is already null.
            if (e.OldElement != null)
            {
                if (Element == null)
                {
                    return;
                }

                Element.SizeChanged -= ElementSizeChanged;

                if (Element.ItemsSource is INotifyCollectionChanged observableSource)
                {
                    observableSource.CollectionChanged -= ItemsSourceCollectionChanged;
                }
            }

            if (e.NewElement != null)
            {
                Element.SizeChanged += ElementSizeChanged;
                scrollChangeAnimated = Element.IsPositionChangeAnimated;

                if (Element.ItemsSource is INotifyCollectionChanged observableSource)
                {
                    observableSource.CollectionChanged += ItemsSourceCollectionChanged;
                }
            }

            InitializeNativeView();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Element == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(Element.BackgroundColor):
                    recyclerView?.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
                    break;
                // A new source needs a rebuilt adapter and a fresh subscription so later
                // collection changes reach the adapter.
                case nameof(Element.ItemsSource):
                    InitializeNativeView();

                    if (Element.ItemsSource is INotifyCollectionChanged observableSource)
                    {
                        observableSource.CollectionChanged += ItemsSourceCollectionChanged;
                    }

                    break;
                case nameof(Element.ItemTemplate):
                    InitializeNativeView();
                    break;
                case nameof(Element.RequestedPreItemInset):
                    SetInsets();
                    break;
                case nameof(Element.RequestedPostItemInset):
                    SetInsets();
                    break;
                // Scrolls to the new position first, then raises the change; while PositionUpdated
                // is writing, SetContentOffset returns early but the event is still raised.
                case nameof(Element.Position):
                    SetContentOffset();
                    Element.RaisePositionChanged(recyclerView, Element.Position);
                    break;
                case nameof(Element.IsPositionChangeAnimated):
                    scrollChangeAnimated = Element.IsPositionChangeAnimated;
                    break;
            }
        }

        void ElementSizeChanged(object sender, EventArgs e)
        {
            if (Element == null)
            {
                return;
            }

            var bounds = Element.Bounds;

            if (bounds.Height > 0)
            {
                elementWidth = ConvertToDensityIndependentPixels(bounds.Width);
                elementHeight = ConvertToDensityIndependentPixels(bounds.Height);
                InitializeNativeView();
            }
        }

        int ConvertToDensityIndependentPixels(double pixelValue)
        {
            // Converts Forms units to device pixels and truncates: at density 2.5, 100.7 units
            // gives 251 pixels.
            return (int)Context.ToPixels(pixelValue);
        }

        /// <summary>
        /// Every collection change refreshes the adapter through NotifyDataSetChanged.
        /// </summary>
        void ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    if (Element == null)
                    {
                        return;
                    }

                    carouselViewAdapter.NotifyDataSetChanged();
                    break;
            }
        }

        void ItemTapped(int index)
        {
            var item = Element.ItemsSource.Cast<object>().ElementAt(index);
            Element.RaiseItemTapped(recyclerView, item);
        }

        void PositionUpdated(int index)
        {
            // Ignores indices equal to the current position and negative ones; the upper check
            // compares against the adapter's item count inclusively.
            if (Element.Position != index && index >= 0 && index <= carouselViewAdapter.ItemCount)
            {
                // The flag brackets the write so the resulting Position property change does not
                // scroll the recycler again through SetContentOffset.
                ignorePositionUpdates = true;
                Element.Position = index;
                ignorePositionUpdates = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;

                if (Element != null)
                {
                    ResetNativeView();

                    if (Element.ItemsSource is INotifyCollectionChanged observableSource)
                    {
                        observableSource.CollectionChanged -= ItemsSourceCollectionChanged;
                    }

                    Element.SizeChanged -= ElementSizeChanged;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Attached only on API 23 and later; each scroll refreshes child alpha, then forwards the
        /// offsets to the element.
        /// </summary>
        void HandleRecyclerViewScrollChanged(object sender, Android.Views.View.ScrollChangeEventArgs e)
        {
            UpdateChildrenAlpha();
            Element.RaiseScrolled(sender, e.ScrollX, e.ScrollY);
        }

        void UpdateChildrenAlpha()
        {
            for (int i = 0; i < recyclerView.ChildCount; i++)
            {
                Android.Views.View child = recyclerView.GetChildAt(i);

                double unfocussedAlpha = 0.5;
                // Alpha falls linearly with the distance between a child's centre and the
                // renderer's centre: with Width 1000 the maximiser is 2000, so a centred child
                // gets 1.0 and one centred 1000 pixels away gets 0.5.
                double maximiser = Width / (1.0d - unfocussedAlpha);

                int right = child.Right;
                int left = child.Left;
                int childPosition = left + ((right - left) / 2);
                double distance = Math.Abs((Width / 2) - childPosition);

                float newAlpha = (float)((maximiser - distance) / maximiser);

                child.Alpha = newAlpha;
            }
        }

        public static void Initialize()
        {
        }

        /// <summary>
        /// The previous recycler, adapter, decoration and snap helper are released before new ones
        /// are created.
        /// </summary>
        void InitializeNativeView()
        {
            if (elementWidth <= 0 || elementHeight <= 0)
            {
                return;
            }

            ResetNativeView();

            recyclerView = new RecyclerView(Context);
            // The adapter calls back into this renderer to create and bind cells, count items and
            // report taps.
            carouselViewAdapter = new CarouselViewAdapter(CreateViewCell, BindViewCell, GetItemCount, ItemTapped);

            recyclerView.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
            recyclerView.SetAdapter(carouselViewAdapter);
            recyclerView.SetLayoutManager(new LinearLayoutManager(recyclerView.Context, LinearLayoutManager.Horizontal, false));

            if ((int)Build.VERSION.SdkInt >= 23) 
            {
                recyclerView.ScrollChange += HandleRecyclerViewScrollChanged;
            }

            // The snap helper starts with the insets from the last SetInsets and reports snapped
            // indices to PositionUpdated; SetInsets below then updates its offsets.
            carouselSnapHelper = new CarouselSnapHelper(PositionUpdated, itemPreInset, itemPostInset);
            carouselSnapHelper.AttachToRecyclerView(recyclerView);

            // SetInsets runs before SetNativeControl so adjustedItemWidth and the decoration are
            // in place when cells are first created.
            SetInsets();
            SetNativeControl(recyclerView);

            // The initial offset always uses the immediate scroll path, then the element's
            // animation setting is restored.
            bool previousScrollChangeAnimated = scrollChangeAnimated;

            // We don't want to raise the update here, the app is starting up and it will cause problems
            scrollChangeAnimated = false;
            SetContentOffset();
            scrollChangeAnimated = previousScrollChangeAnimated;

            // Now we can raise to say the Position has been set (even if it isn't)
            Element.RaisePositionChanged(recyclerView, Element.Position);
        }

        /// <summary>
        /// Returns at once when no recycler exists; otherwise it detaches the decoration before
        /// disposing it, disposes the snap helper and adapter, and unhooks the recycler from its
        /// parent, adapter and layout manager.
        /// </summary>
        void ResetNativeView()
        {
            if (recyclerView == null)
            {
                return;
            }

            if (carouselViewCellOffsetDecoration != null)
            {
                recyclerView.RemoveItemDecoration(carouselViewCellOffsetDecoration);
                carouselViewCellOffsetDecoration.Dispose();
                carouselViewCellOffsetDecoration = null;
            }

            if (carouselSnapHelper != null)
            {
                carouselSnapHelper.Dispose();
                carouselSnapHelper = null;
            }

            if (carouselViewAdapter != null)
            {
                carouselViewAdapter.Dispose();
                carouselViewAdapter = null;
            }

            if (recyclerView != null)
            {
                recyclerView.RemoveFromParent();
                recyclerView.SetAdapter(null);
                recyclerView.SetLayoutManager(null);
                recyclerView = null;
            }
        }

        void SetInsets()
        {
            if (recyclerView == null)
            {
                return;
            }
            
            // The old decoration is removed before the new one is added, so decorations do not
            // accumulate on the recycler.
            if (carouselViewCellOffsetDecoration != null)
            {
                recyclerView.RemoveItemDecoration(carouselViewCellOffsetDecoration);
            }

            var preInset = ConvertToDensityIndependentPixels(Element.RequestedPreItemInset);
            var postInset = ConvertToDensityIndependentPixels(Element.RequestedPostItemInset);

            var totalInset = preInset + postInset;
            // Excess over half the width is taken from both ends in proportion to their size:
            // width 1000, pre 300, post 400 gives excess 200, pre loses (int)(200*300/700)=85 to
            // 215, post loses 115 to 285, leaving a 500-pixel cell. A zero total never enters this
            // branch.
            if (totalInset > elementWidth/2)
            {
                int inVisible = totalInset - (elementWidth / 2);

                double index = (1.0 / totalInset) * preInset;

                int amountPerEnd = (int)(inVisible * index);

                preInset = preInset - amountPerEnd;
                postInset = postInset - (inVisible - amountPerEnd);
            }

            itemPreInset = preInset;
            itemPostInset = postInset;

            adjustedItemWidth = elementWidth - (itemPreInset + itemPostInset);

            adjustedItemHeight = elementHeight;

            // The decoration is given the requested insets converted to pixels, not the clamped
            // values used for the cell width and snap helper.
            carouselViewCellOffsetDecoration = new CarouselViewCellOffsetDecoration(
                ConvertToDensityIndependentPixels(Element.RequestedPreItemInset),
                ConvertToDensityIndependentPixels(Element.RequestedPostItemInset));
            recyclerView.AddItemDecoration(carouselViewCellOffsetDecoration);

            carouselSnapHelper?.SetItemOffset(itemPreInset, itemPostInset);

            recyclerView.Invalidate();
        }

        void SetContentOffset()
        {
            if (ignorePositionUpdates || recyclerView == null)
            {
                return;
            }

            var layoutManager = (LinearLayoutManager)recyclerView.GetLayoutManager();

            var clampedPosition = ValueLimiter.Clamp(Element.Position, 0, GetItemCount() - 1);

            if (scrollChangeAnimated)
            {
                layoutManager.SmoothScrollToPosition(recyclerView, new RecyclerView.State(), clampedPosition);
            }
            else
            {
                // The immediate path places the item's left edge itemPreInset pixels from the
                // start, matching the clamped pre inset.
                layoutManager.ScrollToPositionWithOffset(clampedPosition, itemPreInset);
            }
        }
    }
}
