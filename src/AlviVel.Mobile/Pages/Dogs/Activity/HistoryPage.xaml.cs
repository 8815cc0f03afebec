/*
 * A dog activity history tab page: every appearance clears the shared day-view flag, and only the
 * first sends a Ready app lifecycle message. Tapping a history row runs the page model's
 * select-day command with that row's activity day, then clears the selection.
 */
using System;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Activity;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.ViewModels;
using AlviVel.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Dogs.Activity
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HistoryPage : AlviVelBasePage<HistoryPageModel>, IDisposable
	{
		private readonly IApplicationState _state;
		/// <summary>
		/// Stays true after the first OnAppearing, so later returns to this tab don't resend the
		/// Ready message.
		/// </summary>
		bool _hasShown;

		public HistoryPage()
		{
			InitializeComponent();
			Title = "Dogs";
			Icon = "tabDog.png";
			_state = AlviVelIoC.Resolve<IApplicationState>();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_state.DayViewIsVisible = false;

			if (!_hasShown)
			{
				_hasShown = true;
				AlviVelIoC.Resolve<IMessenger>().Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.Ready }, null);
			}
		}

		private void AlviVelPawButtonTapped(object sender, MR.Gestures.TapEventArgs e)
		{
			ToggleSideMenu();
		}

		void DogHistoryView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Resetting SelectedItem to null at the end raises this handler again; this return
			// ends that second call.
			if (e.SelectedItem == null)
			{
				return;
			}

			if (this.GetPageModel().SelectDayCommand.CanExecute(null))
			{
				if(e.SelectedItem is DogHistoryDayViewModel view)
				this.GetPageModel().SelectDayCommand.Execute(view.ActivityDay);
			}

			((ListView)sender).SelectedItem = null;
		}

		// IDisposable
		public void Dispose()
		{
			AlviVelIoC.Resolve<IMessenger>().Unsubscribe<AppLifecycleMessage>(this);
		}
	}
}
