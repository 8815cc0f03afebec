/*
 * Runs a sync screen that, while shown, listens through a messenger resolved in the constructor
 * for app lifecycle, monitor status and Bluetooth adapter messages, and starts syncing through the
 * page model on appearing, then cancels it and drops the subscriptions on disappearing. Monitor
 * status messages update the status text, swap the top animation between a click gif and a
 * transfer gif, and switch the layout to show awarded points once points are being calculated.
 * Lifecycle messages pause or resume syncing only while the page is visible, and Bluetooth
 * messages raise an alert.
 */
using System;
using AlviVel.Mobile.PageModels.Monitor;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Utilities;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.IoC;

namespace AlviVel.Mobile.Pages.Monitor
{
    public partial class SyncPage : OrangeNavWhiteContentBasePage<SyncPageModel>
    {
        private readonly IMessenger _messenger;
        /// <summary>
        /// True while the transfer gif is the animation source, so a Found status swaps the source
        /// only once and the click gif is restored only after that swap.
        /// </summary>
        private bool _isTransferIcon;

        public SyncPage()
        {
            InitializeComponent();

            //Don't show gif animation initially on iOS because seems to crash.
            AnimationView.Opacity = PlatformHelper.IsIOS ? 0 : 1;

            AnimationView.Source = new AnimationWebViewSource("Animations/clickButton.gif");
            MonitorSyncCommandText.Text = MonitorResources.SyncPageSyncCommand;
            _messenger = AlviVelIoC.Resolve<IMessenger>();
        }

        #region Messaging

        /// <summary>
        /// The status text is replaced only when the localised text is non-empty, so a message with
        /// no text keeps the previous one on screen.
        /// </summary>
        private void HandleMonitorMessage(object sender, MonitorStatusMessage message)
        {
            //Current status text
            var statusText = LocalisedMonitorMessage(message);
            if (!string.IsNullOrEmpty(statusText))
            {
                SyncStatusMessage.Text = statusText;
            }

            //Top right animation depending on whether we've found an ID
            var statusResult = message.Result;
            // Repeated Found messages leave the animation alone once the flag is set.
            if (statusResult == MonitorStatusMessage.Status.Found && !_isTransferIcon)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    AnimationView.Source = new AnimationWebViewSource($"Animations/transferButton.gif");
                });
                _isTransferIcon = true;
            }
            else if (statusResult == MonitorStatusMessage.Status.CalculatingPoints)
            {
                // Within one dispatched block the loading animation is shown and then hidden
                // again, so the final layout shows the earned points, the status message and a
                // Close button in place of the sync prompt and animation.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MonitorSyncCommandText.IsVisible = false;
                    AnimationView.IsVisible = false;
                    ShadowImage.IsVisible = false;
                    PointsLoadingAnimationView.IsVisible = true;
                    SyncCancelButton.Text = CommonResources.DialogSeeLater;

                    PointsAwardedValue.Text = message.PointsEarned.ToString();
                    PointsAwardedValue.IsVisible = true;
                    PointsAwardedMessage.IsVisible = true;
                    PointsLoadingAnimationView.IsVisible = false;
                    SyncStatusMessage.IsVisible = true;
                    SyncCancelButton.Text = CommonResources.NavigationClose;
                });
            }
            else if (_isTransferIcon && statusResult < MonitorStatusMessage.Status.PointsFollowingPreviousStatus)
            {
                // Reached only when the transfer gif is showing and the status comes before
                // PointsFollowingPreviousStatus in the enum order; statuses at or after it keep
                // the transfer gif.
                _isTransferIcon = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    AnimationView.Source = new AnimationWebViewSource($"Animations/clickButton.gif");
                });
            }
        }

        private void HandleAppLifeCycleMessage(object sender, AppLifecycleMessage message)
        {
            // A hidden page ignores backgrounding and resuming, so it neither cancels nor restarts
            // a sync it is not showing.
            if (!IsVisible)
            {
                return;
            }

            if (message.Result == AppLifecycleMessage.Status.Pause)
            {
                //Application backgrounded - cancel syncing
                CancelSyncing();
            }
            else if (message.Result == AppLifecycleMessage.Status.Resume)
            {
                //Application resumed - sync in case dog has come into range
                StartSyncing();
            }
        }

        private void StartSyncing()
        {
            // The page model's StartSyncing is awaited inside the lambda passed to
            // ExecuteOnPageModel.
            this.ExecuteOnPageModel(async pm => await pm.StartSyncing());
        }

        private void CancelSyncing()
        {
            this.ExecuteOnPageModel(pm => pm.CancelSyncing());
        }

        #endregion

        #region Animation

        /// <summary>
        /// Subscribes before StartSyncing so that status messages sent as syncing begins reach the
        /// handlers, and resets every view because an earlier visit may have left the points layout
        /// showing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            //Subscribe to messaging
            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppLifeCycleMessage);
            _messenger.Subscribe<MonitorStatusMessage>(this, HandleMonitorMessage);
            _messenger.Subscribe<BluetoothAdapterMessage>(this, HandleBluetoothAdapterMessage);

            //As iOS doesn't automatically update when playing programmatically, toggle opacity to make it appear initially
            if (PlatformHelper.IsIOS)
            {
                // The constructor left the animation at opacity 0 on iOS, and here the source is
                // set again before it fades in over 50 ms.
                Device.BeginInvokeOnMainThread(async () => 
                {
                    AnimationView.Opacity = 0;
                    AnimationView.Source = new AnimationWebViewSource("Animations/clickButton.gif");
                    await AnimationView.FadeTo(1, 50);
                });
            }

            //Make initial UI visible
            MonitorSyncCommandText.IsVisible = true;
            AnimationView.IsVisible = true;
            ShadowImage.IsVisible = true;
            PointsAwardedValue.IsVisible = false;
            PointsAwardedMessage.IsVisible = false;
            PointsLoadingAnimationView.IsVisible = false;
            SyncStatusMessage.IsVisible = true;
            SyncCancelButton.Text = CommonResources.NavigationCancel;
            SyncStatusMessage.Text = string.Empty;

            //Begin monitoring
            StartSyncing();
        }

        #endregion

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Syncing is cancelled before unsubscribing, and after that no messages reach this
            // page until it appears again.
            CancelSyncing();

            //Unsubscribe
            _messenger.Unsubscribe<AppLifecycleMessage>(this);
            _messenger.Unsubscribe<MonitorStatusMessage>(this);
            _messenger.Unsubscribe<BluetoothAdapterMessage>(this);
        }

        private void HandleBluetoothAdapterMessage(object sender, BluetoothAdapterMessage message)
        {
            var alertDialogs = AlviVelIoC.Resolve<IAlertDialogs>();

            string msg =null;

            if (!message.IsBluetoothAvailable)
            {
                msg = MonitorResources.BluetoothNotAvailable;
            }

            // Checked after availability, so when Bluetooth is both unavailable and disabled, only
            // the not-active text is shown in a single alert.
            if(!message.IsBluetoothEnabled)
            {
                msg = MonitorResources.BluetoothNotActive;
            }             

            if(msg != null)
            {
                alertDialogs.DisplayAlert(MonitorResources.BluetoothAlertTitle, msg, CommonResources.DialogOk);
            }
        }

        /// <summary>
        /// Removes the same three subscriptions as OnDisappearing and does nothing if the messenger
        /// is null.
        /// </summary>
        public void Dispose()
        {
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<MonitorStatusMessage>(this);
            _messenger?.Unsubscribe<BluetoothAdapterMessage>(this);
        }
    }
}
