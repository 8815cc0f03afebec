/*
 * Lays a flyout page and its detail page on top of each other instead of in a sliding drawer. Each
 * page is hosted in a StackedFlyoutPageContainer that spans the renderer's bounds, and the flyout
 * container is added last so it draws above the detail. OnElementChanged creates the containers,
 * applies the background colour and image, subscribes to the page's events and fills both
 * containers. A later Flyout or Detail change swaps the content: the first fill happens
 * immediately, and later fills are posted to the main looper. Appearing and disappearing are
 * forwarded to both child pages, and Dispose releases the containers and handlers before queueing
 * the base disposal.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Pages;
using AlviVel.UI.Droid.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Renderers
{
	public class StackedFlyoutPageRenderer : PageRenderer
	{
        private StackedFlyoutPageContainer _detailLayout;
		private StackedFlyoutPageContainer _flyoutLayout;
		private StackedFlyoutPage _page;

		/// <summary>
		/// These read _page on every use, so they always reflect the current Flyout and Detail
		/// pages.
		/// </summary>
		IPageController FlyoutPageController => _page.Flyout;
		IPageController DetailPageController => _page.Detail;
		IPageController PageController => Element;

		public StackedFlyoutPageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// This constructor is called with a native handle; it only writes a debug log entry and
        /// sets up none of the renderer's state.
        /// </summary>
        public StackedFlyoutPageRenderer(IntPtr pointer, JniHandleOwnership ownership)
        {
            var logger = StaticServiceProvider
                .GetRequiredService<ILogger>();
            logger.Log(LogEntry.Debug(this ,
                "Forced controller called. Crash avoided"));
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Tracker?.Dispose();

                if (_detailLayout != null)
                {
                    _detailLayout.Dispose();
					_detailLayout = null;
                }

				if (_flyoutLayout != null)
				{
					_flyoutLayout.Dispose();
					_flyoutLayout = null;
				}

				if (_page != null)
				{
                    _page.PropertyChanged -= HandlePropertyChanged;
                    _page.Appearing -= FlyoutPageAppearing;
                    _page.Disappearing -= FlyoutPageDisappearing;
                    _page = null;
				}
			}

			// Base disposal is queued on the main thread, so it runs after this method returns,
			// whichever thread called Dispose.
			Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => base.Dispose(disposing));
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			// Window attach and detach are mapped to Appearing and Disappearing for the page as a
			// whole.
			PageController?.SendAppearing();
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();

			PageController?.SendDisappearing();
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
		{
			base.OnElementChanged(e);

			_page = e.NewElement as StackedFlyoutPage;
			_detailLayout = new StackedFlyoutPageContainer(_page, false, Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) };
			_flyoutLayout = new StackedFlyoutPageContainer(_page, true, Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) };
			// Adding order sets drawing order, so the flyout container draws above the detail
			// container.
			AddView(_detailLayout);
            AddView(_flyoutLayout);
            
            UpdateBackgroundColor(_page);
            UpdateBackgroundImage(_page);

			if (_page != null)
			{
                _page.PropertyChanged += HandlePropertyChanged;
                _page.Appearing += FlyoutPageAppearing;
                _page.Disappearing += FlyoutPageDisappearing;
            }

            UpdateFlyout();
			UpdateDetail();

			e.NewElement?.SendViewInitialized(this);

			if (e.NewElement != null && !String.IsNullOrEmpty(e.NewElement.AutomationId))
				ContentDescription = e.NewElement.AutomationId;
		}

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout(changed, left, top, right, bottom);

            // Both containers receive the same bounds, so they overlap completely.
            _detailLayout?.Layout(left, top, right, bottom);
			_flyoutLayout?.Layout(left, top, right, bottom);
		}

		void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{

			if (e.PropertyName == "Flyout")
			{
				UpdateFlyout();
			}
			else if (e.PropertyName == "Detail")
			{
				UpdateDetail();
			}
			else if (e.PropertyName == Page.BackgroundImageProperty.PropertyName)
			{
				UpdateBackgroundImage(_page);
			}

			if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
				UpdateBackgroundColor(_page);
		}

		private void FlyoutPageAppearing(object sender, EventArgs e)
		{
			FlyoutPageController?.SendAppearing();
			DetailPageController?.SendAppearing();
		}

		private void FlyoutPageDisappearing(object sender, EventArgs e)
		{
			FlyoutPageController?.SendDisappearing();
			DetailPageController?.SendDisappearing();
		}

		private void UpdateBackgroundColor(Page view)
		{
            // The Default colour leaves the current native background untouched.
            if (view.BackgroundColor != Xamarin.Forms.Color.Default)
                SetBackgroundColor(view.BackgroundColor.ToAndroid());
		}

		private void UpdateBackgroundImage(Page view)
		{
			// The image name is resolved to a drawable through ResourceManager.
			if (!string.IsNullOrEmpty(view.BackgroundImage))
				this.SetBackground(ResourceManager.GetDrawable(Context, view.BackgroundImage));
        }

        private void UpdateDetail()
        {
			void Update()
			{
				if (_detailLayout == null || _page == null)
					return;

				// The keyboard is hidden before the detail content is swapped, so it does not stay
				// open over the new page.
				Context.HideKeyboard(this);
				_detailLayout.ChildView = _page.Detail;
			}


            // The first fill runs synchronously so the container has content for its first layout.
            // Later swaps are posted and run after the current message, such as the property
            // change that triggered them.
            if (_detailLayout.ChildView == null)
			{
				Update();
                return;
			}

			new Handler(Looper.MainLooper).Post(Update);

        }

		private void UpdateFlyout()
		{
			void Update()
			{
				if (_flyoutLayout != null)
					_flyoutLayout.ChildView = _page.Flyout;
			}

			
			// Follows the same pattern as UpdateDetail (immediate first, posted later) but does
			// not hide the keyboard.
			if (_flyoutLayout?.ChildView == null)
				 Update();
			else
				new Handler(Looper.MainLooper).Post(Update);
		}
	}
}
