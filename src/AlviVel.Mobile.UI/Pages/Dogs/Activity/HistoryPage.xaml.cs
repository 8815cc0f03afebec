/*
 * Activity history page that marks the shared application state's day view as hidden each time it
 * appears, and on disposal drops its app lifecycle message subscription.
 */
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Activity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPage : AlviVelBasePage<ActivityHistoryPageModel>, IDisposable
    {
        private readonly IApplicationState _state;

        public HistoryPage()
        {
            InitializeComponent();
            _state = StaticServiceProvider.GetRequiredService<IApplicationState>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Set on every appearance, so returning to this page also resets the flag.
            _state.DayViewIsVisible = false;
        }

        public void Dispose()
        {
            var messenger = StaticServiceProvider.GetRequiredService<IMessenger>();

            // Keyed by this page instance, so lifecycle handlers registered under it stop
            // receiving messages.
            messenger.Unsubscribe<AppLifecycleMessage>(this);
        }
    }
}
