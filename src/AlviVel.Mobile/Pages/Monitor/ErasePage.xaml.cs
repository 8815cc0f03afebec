/*
 * Runs pairing removal for the page model's dog while the page is visible, showing localised
 * monitor status text and swapping an animated icon as status messages arrive. OnAppearing
 * subscribes to app lifecycle, monitor status and Bluetooth adapter messages and then starts
 * removal. OnDisappearing cancels removal and unsubscribes. While the page is visible, an app
 * pause cancels removal and a resume restarts it. Bluetooth adapter problems raise an alert, and
 * Dispose repeats the unsubscribes.
 */
#region Usings

using System;
using AlviVel.Mobile.IoC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.PageModels.Monitor;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Utilities;

#endregion

namespace AlviVel.Mobile.Pages.Monitor
{
	public partial class ErasePage : OrangeNavWhiteContentBasePage<ErasePageModel>, IDisposable
	{
		private readonly IMessenger _messenger;
		/// <summary>
		/// Tracks whether the transfer animation is showing, so each animation source is set only
		/// when the state changes rather than on every status message.
		/// </summary>
		private bool _isTransferIcon;

		public ErasePage()
		{
			InitializeComponent();

			// On iOS the animation starts hidden, and OnAppearing reloads it and fades it in.
			AnimationView.Opacity = PlatformHelper.IsIOS ? 0 : 1;
			AnimationView.Source = new AnimationWebViewSource("Animations/clickButton.gif");

			MonitorEraseCommandText.Text = MonitorResources.PairPagePairCommand;

			_messenger = AlviVelIoC.Resolve<IMessenger>();
		}

		#region Lifecycle

		protected override void OnAppearing()
		{
			// Call this first and before all other things.
			base.OnAppearing();

			_messenger.Subscribe<AppLifecycleMessage>(this, HandleAppLifeCycleMessage);
			_messenger.Subscribe<MonitorStatusMessage>(this, HandleMonitorMessage);
			_messenger.Subscribe<BluetoothAdapterMessage>(this, HandleBluetoothAdapterMessage);

			if (PlatformHelper.IsIOS)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					AnimationView.Opacity = 0;
					AnimationView.Source = new AnimationWebViewSource("Animations/clickButton.gif");

					await AnimationView.FadeTo(1, 50);
				});
			}

			ErasingStatusMessage.Text = string.Empty;
			StartErasing();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Removal is cancelled before the message subscriptions are dropped.
			CancelErasing();

			_messenger.Unsubscribe<AppLifecycleMessage>(this);
			_messenger.Unsubscribe<MonitorStatusMessage>(this);
			_messenger.Unsubscribe<BluetoothAdapterMessage>(this);
		}

		private void StartErasing()
		{
			this.ExecuteOnPageModel(async pm =>
			{
				var dog = pm.Dog;

				// If the page model has no dog, nothing is started.
				if (dog != null)
				{
					await pm.RemovePairing(dog);
				}
			});
		}

		private void CancelErasing()
		{
			this.ExecuteOnPageModel(pm =>
			{
				pm.CancelRemovePairing();
			});
		}

		#endregion

		#region Message Handlers

		private void HandleMonitorMessage(object sender, MonitorStatusMessage message)
		{
			// Check for a status update
			var updateText = LocalisedMonitorMessage(message);
			// Null or empty text leaves the previous status on screen.
			if (!string.IsNullOrEmpty(updateText))
			{
				ErasingStatusMessage.Text = updateText;
			}

			if (message.Result == MonitorStatusMessage.Status.Found && !_isTransferIcon)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					AnimationView.Source = AnimationView.Source = new AnimationWebViewSource("Animations/transferButton.gif");
				});

				_isTransferIcon = true;
			}
			else if (_isTransferIcon && (int)message.Result < 50)
			{
				// Any status whose numeric value is below 50 switches back to the click animation,
				// but only while the transfer animation is showing.
				_isTransferIcon = false;
				Device.BeginInvokeOnMainThread(() =>
				{
					AnimationView.Source = new AnimationWebViewSource("Animations/clickButton.gif");
				});
			}
		}

		private void HandleAppLifeCycleMessage(object sender, AppLifecycleMessage message)
		{
			// Pause and resume are ignored while the page is hidden, so a hidden page never
			// restarts erasing.
			if (!IsVisible)
			{
				return;
			}

			if (message.Result == AppLifecycleMessage.Status.Pause)
			{
				CancelErasing();
			}
			else if (message.Result == AppLifecycleMessage.Status.Resume)
			{
				StartErasing();
			}
		}

		private void HandleBluetoothAdapterMessage(object sender, BluetoothAdapterMessage message)
		{
			var alertService = AlviVelIoC.Resolve<IAlertDialogs>();

			string bluetoothProblem = null;

			if (!message.IsBluetoothAvailable)
			{
				bluetoothProblem = MonitorResources.BluetoothNotAvailable;
			}

			// This check runs after the availability check, so when both fail the not-active text
			// replaces the not-available text and only one alert is shown.
			if (!message.IsBluetoothEnabled)
			{
				bluetoothProblem = MonitorResources.BluetoothNotActive;
			}

			if (bluetoothProblem != null)
			{
				alertService.DisplayAlert(MonitorResources.BluetoothAlertTitle, bluetoothProblem, CommonResources.DialogOk);
			}
		}

		public void Dispose()
		{
			// Repeats the OnDisappearing unsubscribes so the page is released from the messenger
			// even if it never disappeared.
			_messenger?.Unsubscribe<AppLifecycleMessage>(this);
			_messenger?.Unsubscribe<MonitorStatusMessage>(this);
			_messenger?.Unsubscribe<BluetoothAdapterMessage>(this);
		}

		#endregion
	}
}
