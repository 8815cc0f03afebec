/*
 * Hosts one Forms page of a StackedFlyoutPage inside an Android ViewGroup, as either the top
 * (master) section or the detail section below it. Setting ChildView removes the current views and
 * disposes the old child's renderer. It then finds or creates a renderer for the new element and
 * attaches that renderer's native view. On each layout, the container converts its pixel bounds to
 * Forms units and gives its section's rectangle to the page through IFlyoutPageController. It then
 * asks the child renderer to lay out. The master takes a band TopSectionHeight tall, and the
 * detail takes the rest below it.
 */
using System;
using Android.Content;
using Android.Views;
using AlviVel.Mobile.UI.Pages;
using AlviVel.UI.Droid.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

namespace AlviVel.Mobile.Droid.Renderers
{
    using System;

    internal class StackedFlyoutPageContainer : ViewGroup
    {
        private readonly bool _isMaster;
        private readonly StackedFlyoutPage _stackedFlyoutPage;
        private VisualElement _childView;

        public StackedFlyoutPageContainer(StackedFlyoutPage stackedFlyoutPage, bool isMaster, Context context) :
            base(context)
        {
            _stackedFlyoutPage = stackedFlyoutPage;
            _isMaster = isMaster;
        }

        /// <summary>
        /// The page itself serves as the controller whose FlyoutBounds and DetailBounds the Forms
        /// layout reads.
        /// </summary>
        private IFlyoutPageController FlyoutPageController => _stackedFlyoutPage;

        public VisualElement ChildView
        {
            get => _childView;
            set
            {
                // Setting the same element again is a no-op, so its renderer is not torn down and
                // rebuilt.
                if (_childView == value)
                {
                    return;
                }
                
                // The native views are detached before the old renderer is disposed, so a disposed
                // view is never left in the container.
                RemoveAllViews();
                
                if (_childView != null)
                {
                    DisposeChildRenderers();
                }

                _childView = value;
                
                if (_childView == null)
                {
                    return;
                }

                AddChildView(_childView);
            }
        }

        protected virtual void AddChildView(VisualElement childView)
        {
            // An existing renderer is reused. Otherwise one is created and registered on the
            // element, so later GetRenderer calls in OnLayout and DisposeChildRenderers find it.
            var renderer = Platform.GetRenderer(childView);
            if (renderer == null)
            {
                Platform.SetRenderer(childView, renderer = childView.CreateRenderer(Context));
            }
            // An Android view can have only one parent, so a view still attached elsewhere is
            // removed first. A view already in this container is left as it is.
            if (renderer.View.Parent != this)
            {
                if (renderer.View.Parent != null)
                {
                    renderer.View.RemoveFromParent();
                }

                SetDefaultBackgroundColor(renderer);
                AddView(renderer.View);
                renderer.UpdateLayout();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveAllViews();
                DisposeChildRenderers();
            }
            // The base disposal is posted to the main thread rather than run inline. The native
            // ViewGroup is therefore released after this method returns.
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => { base.Dispose(disposing); });
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            if (_childView == null)
            {
                return;
            }
            
            // Bounds are computed only when a child exists. Each section writes only its own
            // rectangle on the controller.
            var bounds = GetBounds(left, top, right, bottom);
            if (_isMaster)
            {
                FlyoutPageController.FlyoutBounds = bounds;
            }
            else
            {
                FlyoutPageController.DetailBounds = bounds;
            }

            // The bounds are set first so the renderer lays out against the new rectangle.
            Platform.GetRenderer(_childView)?.UpdateLayout();
        }

        private void DisposeChildRenderers()
        {
            try
            {
                // Any exception while disposing the renderer is swallowed, so replacing or
                // disposing the container does not fail.
                Platform.GetRenderer(_childView)?.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private Xamarin.Forms.Rectangle GetBounds(int left, int top, int right, int bottom)
        {
            // FromPixels divides by the display density. For example, 1080 by 1920 pixels at
            // density 3 gives 360 by 640. With TopSectionHeight 200, the detail gets (0, 200, 360,
            // 440) and the master gets (0, 0, 360, 200).
            var width = Context.FromPixels(right - left);
            var height = Context.FromPixels(bottom - top);
            if (!_isMaster)
            {
                return new Xamarin.Forms.Rectangle(0, _stackedFlyoutPage.TopSectionHeight, width, height - _stackedFlyoutPage.TopSectionHeight);
            }
            else
            {
                return new Xamarin.Forms.Rectangle(0, 0, width, _stackedFlyoutPage.TopSectionHeight);
            }
        }

        protected void SetDefaultBackgroundColor(IVisualElementRenderer renderer)
        {
            // Only an element with no colour of its own gets the theme's colorBackground. The
            // lookup falls back to 0 (fully transparent) if the attribute is missing.
            if (ChildView.BackgroundColor == Color.Default)
            {
                var typedArray = Context.Theme.ObtainStyledAttributes(new[] {Android.Resource.Attribute.ColorBackground});
                renderer.View.SetBackgroundColor(new Android.Graphics.Color(typedArray.GetColor(0, 0)));
            }
        }
    }
}
