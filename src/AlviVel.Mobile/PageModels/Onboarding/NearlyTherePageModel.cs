/*
 * Shows the nearly-there onboarding step, where the user can add a dog profile or skip straight
 * into the app. Add dog opens the profile creation flow as a modal. The page listens on the
 * messenger for DogProfileMessage, and when a message reports Done it waits a second and runs the
 * same Skip path. Skip drops the subscription and replaces the navigation root with the side menu
 * dog loading page. The upgrade flag given at construction is exposed for the view to bind to.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.PageModels.Menu;
using AlviVel.Mobile.Services.Messaging;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Xamvvm.Core;
using static AlviVel.Common.Logging.LogEntry;
namespace AlviVel.Mobile.PageModels.Onboarding
{

    public class NearlyTherePageModel : AlviVelPageModel
    {
        private readonly IMessenger _messenger;

        public NearlyTherePageModel() : this(false, IoC.AlviVelIoC.Resolve<IMessenger>()) { }

        public NearlyTherePageModel(bool isUpgrading) : this(isUpgrading, IoC.AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public NearlyTherePageModel(bool isUpgrading, IMessenger messenger)
        {
            _messenger = messenger;

            IsV1UpgradeFlow = isUpgrading;

            // Any error from popping the page is swallowed, so the Cancel command never faults.
            CancelCommand = Xamvvm.Core.BaseCommand.FromTask(async p =>
            {
                try
                {
                    await this.PopPageAsync<NearlyTherePageModel>();
                }
                catch { }
            });

            AddDogCommand = Xamvvm.Core.BaseCommand.FromTask(f => AddDog());
            SkipCommand = Xamvvm.Core.BaseCommand.FromTask(f => Skip());

            // The subscription is removed in both Skip and Dispose.
            _messenger.Subscribe<DogProfileMessage>(this, HandleDogProfileMessage);
        }

        private async void HandleDogProfileMessage(object sender, DogProfileMessage message)
        {
            // Statuses other than Done are ignored.
            if (message.Result == DogProfileMessage.Status.Done)
            {
                // Waits 1000 ms before resetting the root.
                await Task.Delay(1000);
                await Skip();
            }
        }

        private async Task Skip()
        {
            try
            {
                // Unsubscribing first means a later Done message no longer reaches this page once
                // it has moved on.
                _messenger?.Unsubscribe<DogProfileMessage>(this);
                await this.SetNewRootAndResetAsync<SideMenuDogLoadingNavigationPageModel>();
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and not rethrown, which leaves the user on this
                // page.
                L.Log(Warn(this, LogData.Create(ex, "Problem resetting the root page after user account creation (Nearly there)")));
            }
        }

        private async Task AddDog()
        {
            await this.PushModalPageFromCacheAsync<CreateProfileNavigationPageModel>();
        }

        public ICommand AddDogCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand SkipCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public bool IsV1UpgradeFlow
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unsubscribes after the base disposal, so a disposed page stops handling dog profile
            // messages.
            _messenger?.Unsubscribe<DogProfileMessage>(this);
        }
    }
}
