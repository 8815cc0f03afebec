using MR.Gestures;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Effects;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels;
using AlviVel.Mobile.PageModels.Menu;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.SafeArea;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Theme;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions.Extensions;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages
{
    /// <summary>
    /// Represents the base page class extended by all pages in the application
    /// </summary>
    public class AlviVelBasePage<T> : ContentPage, INavigationPopped, INavigationRemovingFromCache, IBasePage<T>
        where T : AlviVelPageModel, IBasePageModel
    {
        /// <summary>
        /// Two-way bindable property, but the HasFullScreenOverlay property below stores its value
        /// in a plain field and never reads or writes this one, so bindings against it do not reach
        /// the busy overlay logic.
        /// </summary>
        public static readonly BindableProperty HasFullScreenOverlayProperty = BindableProperty.Create(nameof(HasFullScreenOverlay), typeof(bool), typeof(AlviVelBasePage<T>), default(bool), BindingMode.TwoWay);

        private bool _fullScreenOverlay;

        private bool _useXfSafeArea;

        private bool _useOrangeBackground;

        /// <summary>
        /// Indicates if it is allowed to manually navigate back to the last page
        /// </summary>
        public bool IsBackButtonAllowed { get; set; } = true;

        /// <summary>
        /// Show native navigation bar
        /// </summary>
        private bool _showNavigationDefaultNavigationBar = true;

        /// <summary>
        /// Class constructor
        /// </summary>
        public AlviVelBasePage() : base()
        {
            // The backing field starts true, so this assignment passes the change check and
            // actually calls SetHasNavigationBar(false) on every new page.
            ShowNavigationDefaultNavigationBar = false;

            // The backing field starts false, so this always runs the setter: the iOS safe area is
            // turned on and the custom safe-area effect is removed.
            UseXFSafeArea = true;
        }

        /// <summary>
        /// Whether or not this page uses an Orange background
        /// </summary>
        /// <remarks>
        /// Once on, you should not remove this - this value is set at 
        /// page / platform level and will have varying impact
        /// </remarks>
        public bool UseOrangeBackground
        {
            get => _useOrangeBackground;
            set
            {
                if (_useOrangeBackground != value)
                {
                    _useOrangeBackground = value;

                    // Only switching on changes the colour; setting false afterwards leaves the
                    // orange background in place.
                    if (_useOrangeBackground)
                    {
                        BackgroundColor = Brand.DarkOrange;
                    }
                }
            }
        }

        public bool UseXFSafeArea
        {
            get => _useXfSafeArea;

            set
            {
                if (_useXfSafeArea != value)
                {
                    _useXfSafeArea = value;

                    // Xamarin Forms iOS Effect
                    this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(_useXfSafeArea);

                    // The platform safe area and the custom safe-area effect are exclusive: when
                    // one is on, the other is taken off.
                    var effectValue = _useXfSafeArea ?
                        SafeAreaExtensions.EffectAction.Remove :
                        SafeAreaExtensions.EffectAction.Apply;

                    this.SafeAreaHandleEffectUsage(effectValue, SafeAreaSideTypeFlags.Left | SafeAreaSideTypeFlags.Top | SafeAreaSideTypeFlags.Right | SafeAreaSideTypeFlags.Bottom, false);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to show the navigation bar
        /// </summary>
        public bool ShowNavigationDefaultNavigationBar
        {
            get => _showNavigationDefaultNavigationBar;

            set
            {
                if (_showNavigationDefaultNavigationBar != value)
                {
                    _showNavigationDefaultNavigationBar = value;
                    // Reapplied only on an actual change, so setting the same value twice does not
                    // touch the navigation page.
                    NavigationPage.SetHasNavigationBar(this, _showNavigationDefaultNavigationBar);
                }
            }
        }

        /// <summary>
        /// Blocks back actions from unknown sources from being allowed
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed() => !IsBackButtonAllowed || base.OnBackButtonPressed();

        /// <summary>
        /// Called when an item appears
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The page model is shown before the alert dialogs are bound to this page and before
            // busy changes are observed.
            this.GetPageModel().Show();

            // The dialog service is pointed at whichever page appeared last, so alerts always show
            // on the visible page.
            var alertDialog = AlviVelIoC.Resolve<IAlertDialogs>();
            alertDialog.Init(this);

            //attach busy event
            this.GetPageModel().IsBusyChanged += IsBusyChanged;

            // The overlay hidden in OnDisappearing shows again while the model is still busy.
            if (this.GetPageModel().IsBusy)
                IsBusyChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does the page require an overlay
        /// </summary>
        public bool HasFullScreenOverlay
        {
            get
            {
                return _fullScreenOverlay;
            }
            set
            {
                // No equality check here, so every assignment raises PropertyChanged even when the
                // value is the same.
                _fullScreenOverlay = value;
                OnPropertyChanged(nameof(HasFullScreenOverlay));
            }
        }

        private void IsBusyChanged(object sender, EventArgs e)
        {
            // Runs on a thread-pool thread after a 100 ms pause, so busy state is read after the
            // delay; a quick busy/idle flip ends with the later state.
            Task.Run(async () =>
            {
                //slight delay to avoid lag / animation issues
                await Task.Delay(100);

                var overlay = AlviVelIoC.Resolve<IOverlayService>();

                // The loading screen shows only when the model is busy and the page opted in; any
                // other combination hides every overlay.
                if (this.GetPageModel().IsBusy && HasFullScreenOverlay)
                {
                    overlay.ShowLoadingScreen(OverlayParams.AlviVelNetworkDefault);
                }
                else
                {
                    overlay.HideAll();
                }
            });
        }

        /// <summary>
        /// Called when item leaves display
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            this.GetPageModel().Hide();

            // Detaching here matches the attach in OnAppearing, so each visible period holds one
            // subscription and hidden pages do not drive the overlay.
            this.GetPageModel().IsBusyChanged -= IsBusyChanged;

            // This checks the page model's IsBusy, the same flag used in
            // IsBusyChanged.
            if (this.GetPageModel().IsBusy && HasFullScreenOverlay)
            {
                var overlay = AlviVelIoC.Resolve<IOverlayService>();
                overlay.HideAll();
            }
        }

        /// <summary>
        /// Toggle the side menu on / off
        /// </summary>
        public void ToggleSideMenu()
        {
            try
            {
                var messenger = AlviVelIoC.Resolve<IMessenger>();
                messenger.Send(new SideMenuMessage(SideMenuMessage.Status.Toggle));
            }
            catch (Exception ex)
            {
                // Failures to resolve or send are logged and swallowed, so the menu toggle never
                // throws to the caller.
                LogException(ex);
            }
        }

        /// <summary>
        /// Hide the side menu
        /// </summary>
        public void HideSideMenu()
        {
            try
            {
                // Only a cached MasterDetailPage is closed; when there is none, or it is another
                // type, nothing happens.
                var sidemenu = this.GetPageFromCache<SideMenuNavigationPageModel>() as MasterDetailPage;

                if (sidemenu != null)
                {
                    sidemenu.IsPresented = false;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }


        /// <summary>
        /// Binds the target and source so if one changes, so do the other
        /// </summary>
        /// <param name="self"></param>
        /// <param name="targetProperty"></param>
        /// <param name="sourceProperty"></param>
        /// <param name="mode"></param>
        /// <param name="converter"></param>
        /// <param name="stringFormat"></param>
        protected void BindToViewModel(BindableObject self, BindableProperty targetProperty, Expression<Func<T, object>> sourceProperty, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
        {
            //use pagemodel
            self.SetBinding(targetProperty, sourceProperty, mode, converter, stringFormat);
        }

        /// <summary>
        /// Logs an <see cref="Exception"/>
        /// </summary>
        /// <param name="ex"></param>
        public void LogException(Exception ex)
        {
        }

        /// <summary>
        /// Returns a localised message, based on what the monitor is doing
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        protected string LocalisedMonitorMessage(MonitorStatusMessage message)
        {
            // Statuses with no case below give an empty string, not null.
            string result = string.Empty;

            switch (message.Result)
            {
                case MonitorStatusMessage.Status.Scanning:
                    result = MonitorResources.BluetoothStatusScanning;
                    break;
                case MonitorStatusMessage.Status.Found:
                    result = MonitorResources.BluetoothStatusFound;
                    break;
                case MonitorStatusMessage.Status.FoundDog:
                    // FoundDog needs message.Dog set; the dog's name fills the placeholder in the
                    // resource text.
                    result = string.Format(MonitorResources.BluetoothStatusFoundDog, message.Dog.Name);
                    break;
                case MonitorStatusMessage.Status.Connecting:
                    result = MonitorResources.BluetoothStatusConnecting;
                    break;
                case MonitorStatusMessage.Status.Connected:
                    result = MonitorResources.BluetoothStatusConnected;
                    break;
                case MonitorStatusMessage.Status.Pairing:
                    result = MonitorResources.BluetoothStatusPairing;
                    break;
                case MonitorStatusMessage.Status.Paired:
                    result = MonitorResources.BluetoothStatusPaired;
                    break;
                case MonitorStatusMessage.Status.Syncing:
                    result = MonitorResources.BluetoothStatusSyncing;
                    break;
                case MonitorStatusMessage.Status.Synced:
                    result = MonitorResources.BluetoothStatusSynced;
                    break;
                case MonitorStatusMessage.Status.RePairing:
                    result = MonitorResources.BluetoothStatusRePairing;
                    break;
                case MonitorStatusMessage.Status.Disconnecting:
                    result = MonitorResources.BluetoothStatusDisconnecting;
                    break;
                case MonitorStatusMessage.Status.CalculatingPoints:
                    result = MonitorResources.CalculatingPoints;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Called when backwards navigated to or after NavigationPushedOffCacheAsync
        /// </summary>
        public void NavigationPopped()
        {
            // Both navigation callbacks dispose the page model, so a model must tolerate Dispose
            // after either event.
            var pagemodel = this.GetPageModel() as AlviVelPageModel;

            if (pagemodel == null)
            {
                return;
            }

            pagemodel.Dispose();
        }

        /// <summary>
        /// Invoked when the item is removed from cached pages
        /// </summary>
        public void NavigationRemovingFromCache()
        {
            var pagemodel = this.GetPageModel() as AlviVelPageModel;

            if (pagemodel == null)
            {
                return;
            }

            pagemodel.Dispose();
        }


    }
}
