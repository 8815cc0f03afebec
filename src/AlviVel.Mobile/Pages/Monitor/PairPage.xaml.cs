/*
 * Runs the monitor pairing screen. The constructor sets up two animation views and the command
 * labels. On each appearance the page subscribes to app lifecycle, monitor status and Bluetooth
 * adapter messages, then asks the page model to pair its dog. Status messages fill both status
 * labels and switch the animations between the click and transfer gifs. A lifecycle pause or
 * resume cancels or restarts pairing while the page is visible, and Bluetooth problems raise an
 * alert. Disappearing cancels pairing and drops the subscriptions, and Dispose drops them again.
 */
using System;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Monitor;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Monitor
{
    public partial class PairPage : OrangeNavWhiteContentBasePage<PairPageModel>, IDisposable
    {
        private readonly IMessenger _messenger;
        /// <summary>
        /// True while the transfer gif is showing, so the source is swapped only when the state
        /// changes, not on every Found message.
        /// </summary>
        private bool _isTransferIcon;

        public PairPage()
        {
            InitializeComponent();
            // On iOS both views start hidden and are faded in from OnAppearing; on other platforms
            // they show at once.
            AnimationView1.Opacity = AnimationView.Opacity = PlatformHelper.IsIOS ? 0 : 1;
            AnimationView1.Source = AnimationView.Source = new AnimationWebViewSource("Animations/clickButton.gif");
            MonitorPairCommandText.Text = MonitorResources.PairPagePairCommand;
            MonitorRePairCommandText.Text = MonitorResources.PairPageRePairCommand;
            _messenger = AlviVelIoC.Resolve<IMessenger>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppLifeCycleMessage);
            _messenger.Subscribe<MonitorStatusMessage>(this, HandleMonitorMessage);
            _messenger.Subscribe<BluetoothAdapterMessage>(this, HandleBluetoothAdapterMessage);

            if (PlatformHelper.IsIOS)
            {
                // Runs on the main thread each time the page appears; the second view starts
                // fading only after the first 50 ms fade completes.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    AnimationView.Opacity = 0;
                    AnimationView.Source = new AnimationWebViewSource("Animations/clickButton.gif");
                    await AnimationView.FadeTo(1, 50);

                    AnimationView1.Opacity = 0;
                    AnimationView1.Source = new AnimationWebViewSource("Animations/clickButton.gif");
                    await AnimationView1.FadeTo(1, 50);
                });
            }

            // Clears the status left from an earlier visit before pairing starts again.
            PairingStatusMessage.Text = string.Empty;
            StartPairing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            CancelPairing();

            _messenger.Unsubscribe<AppLifecycleMessage>(this);
            _messenger.Unsubscribe<MonitorStatusMessage>(this);
            _messenger.Unsubscribe<BluetoothAdapterMessage>(this);
        }

        private void StartPairing()
        {
            this.ExecuteOnPageModel(async pm =>
            {
                var dog = pm.Dog;

                // With no dog on the page model nothing is paired, and the status stays empty.
                if (dog == null)
                {
                    return;
                }

                await pm.StartPairing(dog);
            });
        }

        private void CancelPairing()
        {
            this.ExecuteOnPageModel(pm =>
            {
                pm.CancelPairing();
            });
        }

        private void HandleMonitorMessage(object sender, MonitorStatusMessage message)
        {
            var text = LocalisedMonitorMessage(message);

            if (!string.IsNullOrEmpty(text))
            {
                // Both labels get the text because IsReplaceAlviVel decides which stack is
                // visible, and the page does not check which one that is here. Empty or null text
                // leaves the previous status showing.
                PairingStatusMessage1.Text = PairingStatusMessage.Text = text;
            }

            // The first Found switches to the transfer gif; repeated Found messages change nothing
            // because the flag is already set.
            if (message.Result == MonitorStatusMessage.Status.Found && !_isTransferIcon)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    AnimationView1.Source = AnimationView.Source = new AnimationWebViewSource("Animations/transferButton.gif");
                });

                _isTransferIcon = true;
            }
            else if (_isTransferIcon && message.Result < MonitorStatusMessage.Status.AddDog)
            {
                // Any status ordered below AddDog in the enum switches back to the click gif once;
                // statuses at or above AddDog keep the transfer gif. The flag changes at once, and
                // the image swap is queued to the main thread.
                _isTransferIcon = false;

                Device.BeginInvokeOnMainThread(() =>
                {
                    AnimationView1.Source = AnimationView.Source = new AnimationWebViewSource("Animations/clickButton.gif");
                });
            }
        }

        private void HandleAppLifeCycleMessage(object sender, AppLifecycleMessage message)
        {
            // Hidden pages ignore pause and resume, so a resume does not start pairing behind
            // another page.
            if (!IsVisible)
                return;

            if (message.Result == AppLifecycleMessage.Status.Pause)
            {
                CancelPairing();
            }
            else if (message.Result == AppLifecycleMessage.Status.Resume)
            {
                StartPairing();
            }
        }

        private void HandleBluetoothAdapterMessage(object sender, BluetoothAdapterMessage message)
        {
            var dialogs = AlviVelIoC.Resolve<IAlertDialogs>();

            string alertMessage = null;

            if (!message.IsBluetoothAvailable)
            {
                alertMessage = MonitorResources.BluetoothNotAvailable;
            }

            // Checked after availability, so when Bluetooth is both unavailable and disabled the
            // "not active" text replaces the first one.
            if (!message.IsBluetoothEnabled)
            {
                alertMessage = MonitorResources.BluetoothNotActive;
            }

            // With both flags true no alert is shown.
            if (alertMessage != null)
            {
                dialogs.DisplayAlert(
                    MonitorResources.BluetoothAlertTitle,
                    alertMessage, CommonResources.DialogOk);
            }
        }

        public void Dispose()
        {
            // Same three unsubscriptions as OnDisappearing, also run when the page is disposed.
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<MonitorStatusMessage>(this);
            _messenger?.Unsubscribe<BluetoothAdapterMessage>(this);
        }
    }
}
