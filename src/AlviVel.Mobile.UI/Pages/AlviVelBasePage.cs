/*
 * A generic content page base tied to a page model T, which handles page chrome, lifecycle hooks
 * and clean-up for the pages built on it. The constructor hides the default navigation bar and
 * turns on the iOS safe area. Boolean properties set the background colour and, on Android, the
 * status-bar colour. OnAppearing and OnDisappearing call Show and Hide on the page model, and on
 * iOS the status-bar style is forced each time the page appears. The page model is disposed when
 * the page is popped or removed from the page cache.
 */
using System;
using System.Linq.Expressions;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Effects;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Mobile.UI.Services.UI.SafeArea;
using AlviVel.Mobile.UI.Services.UI.Statusbar;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using PageModel = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using FlyoutPage = Xamarin.Forms.FlyoutPage;

namespace AlviVel.Mobile.UI.Pages
{
    public class AlviVelBasePage<T> : ContentPage, INavigationPopped, INavigationRemovingFromCache, IBasePage<T>
        where T : AlviVelPageModel, IBasePageModel
    {
        /// <summary>
        /// Backing fields for the properties below. All start false except
        /// _showNavigationDefaultNavigationBar, so each of the constructor's two assignments passes
        /// its change check and takes effect.
        /// </summary>
        bool _fullScreenOverlay;
        bool _useXfSafeArea;
        bool _useOrangeBackground;
        bool _useGreyBackground;
        bool _useVeryLightGreyBackground;
        bool _showNavigationDefaultNavigationBar = true;

        /// <summary>
        /// When false, OnBackButtonPressed reports the back press as handled, so the page stays
        /// where it is.
        /// </summary>
        public bool IsBackButtonAllowed { get; set; } = true;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, unlike the other
        /// flags, which act only on a change.
        /// </summary>
        public bool HasFullScreenOverlay
        {
            get => _fullScreenOverlay;
            set
            {
                _fullScreenOverlay = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read only in OnAppearing and only on iOS; it starts as Light.
        /// </summary>
        public StyleMode IOSStatusBarStyleMode { get; set; } = StyleMode.Light;

        public AlviVelBasePage()
        {
            ShowNavigationDefaultNavigationBar = false;
            UseXFSafeArea = true;
        }

        #region Background colours

        /// <summary>
        /// Acts only when the value changes to true: it sets the orange background and, on Android,
        /// the status-bar colour. Setting it back to false leaves both as they are. The three
        /// colour flags are independent, so the last one turned on decides the colour.
        /// </summary>
        public bool UseOrangeBackground
        {            
            get => _useOrangeBackground;
            set
            {
                if (_useOrangeBackground != value)
                {
                    _useOrangeBackground = value;
                    if (_useOrangeBackground)
                    {
                        BackgroundColor = Colours.PPOrange;
                        SetStatusBarColour(BackgroundColor);
                    }
                }
            }
        }

        /// <summary>
        /// Only on Android: each call adds a new CustomStatusBarColorEffect carrying the colour. On
        /// other platforms the call does nothing.
        /// </summary>
        private void SetStatusBarColour(Color color)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                this.Effects.Add(new CustomStatusBarColorEffect
                {
                    StatusBarColor = color
                });
            }
        }

        public bool UseGreyBackground
		{            
			get => _useGreyBackground;
            set
            {
                if (_useGreyBackground != value)
                {
                    _useGreyBackground = value;
                    if (_useGreyBackground)
                    {
                        BackgroundColor = Colours.DarkGrey;
                        SetStatusBarColour(BackgroundColor);
                    }
                }
			}
		}

        public bool UseVeryLightGreyBackground
        {           
            get => _useVeryLightGreyBackground;
            set
			{
                if (_useVeryLightGreyBackground != value)
                {
                    _useVeryLightGreyBackground = value;
                    if (_useVeryLightGreyBackground)
                    {
                        BackgroundColor = Colours.VeryLightGrey;
                        // The status bar gets dark grey here, not the very light grey used for the
                        // page background.
                        SetStatusBarColour(Colours.DarkGrey);
                    }                    
                }
			}
		}

		#endregion

		/// <summary>
		/// On a change, it writes the iOS-specific UseSafeArea flag and applies or removes the
		/// safe-area effect to match. Setting the same value twice does nothing.
		/// </summary>
		public bool UseXFSafeArea
        {
            get => _useXfSafeArea;
            set
            {
                if (_useXfSafeArea != value)
                {
                    _useXfSafeArea = value;
                    var header = On<iOS>();
                    header.SetUseSafeArea(_useXfSafeArea);
                    var action = _useXfSafeArea ? SafeAreaExtensions.EffectAction.Apply : SafeAreaExtensions.EffectAction.Remove;
                    this.SafeAreaHandleEffectUsage(action, SafeAreaSideTypeFlags.None, false);
                }
            }
        }

      

		/// <summary>
		/// Copies the value into NavigationPage.HasNavigationBar for this page, only when it
		/// changes.
		/// </summary>
		public bool ShowNavigationDefaultNavigationBar
        {
            get => _showNavigationDefaultNavigationBar;
            set 
            {
                if (_showNavigationDefaultNavigationBar != value)
                {
                    _showNavigationDefaultNavigationBar = value;
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, _showNavigationDefaultNavigationBar);
                }
            }
		}

        /// <summary>
        /// Returning true marks the press as handled, which blocks the back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if(IsBackButtonAllowed)
                return base.OnBackButtonPressed();

            return true;
        }

        /// <summary>
        /// Pairs with OnDisappearing, so the page model's Show and Hide follow the page's
        /// visibility.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var model = this.GetPageModel<T>();
            model.Show();

            // iOS only: the style in IOSStatusBarStyleMode is forced on every appearance, not just
            // the first.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var StatusBarHandler = StaticServiceProvider.GetRequiredService<INativeStatusBarHandler>();
                if (StatusBarHandler == null)
                    return;

                StatusBarHandler.ForceStyleMode(IOSStatusBarStyleMode);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            this.GetPageModel<T>().Hide();
        }

        /// <summary>
        /// Sends a toggle request through the messenger and does not touch the flyout directly. Any
        /// exception goes to LogException.
        /// </summary>
        public void ToggleSideMenu()
        {
            try
            {
                var messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
                messenger.Send(new SideMenuMessage(SideMenuMessage.Status.RequestToggle));
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// Looks up the cached page for SideMenuFlyoutPageModel. If it is a FlyoutPage, its menu is
        /// closed; otherwise nothing happens.
        /// </summary>
        public void HideSideMenu()
        {
            try
            {
                var flyout = this.GetPageFromCache<SideMenuFlyoutPageModel>() as FlyoutPage;

                if (flyout != null)
                    flyout.IsPresented = false;
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// Bind a BindableObject property to the view model.
        /// </summary>
        /// <param name="self">This (this gets entered automatically if you are in xaml or code behind)</param>
        /// <param name="targetProperty">Target property of the BindableObject which you want to bind to the view model.</param>
        /// <param name="sourceProperty">Source property of the view model you want to bind to.</param>
        protected void BindToViewModel(BindableObject self, BindableProperty targetProperty, Expression<Func<T, object>> sourceProperty, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, sourceProperty, mode, converter, stringFormat);
        }

        public void LogException(Exception ex)
        {
        }

        /// <summary>
        /// Runs when the page is popped: it disposes the page model, or returns early if there is
        /// none.
        /// </summary>
        public void NavigationPopped()
        {
            T PageModel = this.GetPageModel<T>();
            AlviVelPageModel AlviVelPageModel = (AlviVelPageModel)PageModel;
            if (AlviVelPageModel == null)
            {
                return;
            }
            AlviVelPageModel.Dispose();
        }

        /// <summary>
        /// Does the same disposal as NavigationPopped, but when the page is dropped from the page
        /// cache instead of popped.
        /// </summary>
        public void NavigationRemovingFromCache()
        {
            T PageModel = this.GetPageModel<T>();
            AlviVelPageModel AlviVelPageModel = (AlviVelPageModel)PageModel;
            if (AlviVelPageModel == null)
            {
                return;
            }
            AlviVelPageModel.Dispose();
        }
    }
}
