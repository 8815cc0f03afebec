/*
 * Drives the modal screen for editing a dog's profile. The constructor wires commands for closing,
 * sharing, removing the dog, opening membership links and a monitor action, and subscribes to
 * monitor, photo, breed and goal messages that Dispose later unsubscribes. Removal starts in
 * ConfirmRemoveDog. It refuses when the dog's membership cannot be read or is paid for by the
 * current user, and otherwise asks for confirmation before RemoveDog calls the API, deletes the
 * local row, broadcasts a Removed DogProfileMessage and closes the modal. UpdateMembership uses
 * the same membership lookup to fill HasMembership and the member-since text.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Localize;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    public class EditProfilePageModel : ProfileBasePageModel
    {
        /// <summary>
        /// Each Subscribe here is paired with an Unsubscribe in Dispose, so a new message type has
        /// to be added in both places to keep the pairs matched.
        /// </summary>
        public EditProfilePageModel() {
            // Closing swallows any error from popping the modal, so a failed pop does not fault
            // the command.
            CancelCommand = BaseCommand.FromTask(async p =>
            {
                try
                {
                    await this.PopModalPageAsync();
                }
                catch (Exception e)
                {
                    // ignored
                }
            });
            RemoveDogCommand = BaseCommand.FromTask(t => ConfirmRemoveDog());
            ShareDogCommand = BaseCommand.FromTask(t => ShareDog());
            AttachValvoLiokipCommand = BaseCommand.FromAction(t => NeedAlviVelMonitor());
            NotYetAMemberTappedCommand = BaseCommand.FromAction(a => NotYetAMemberTapped());
            NavigateToManageMembershipCommand = BaseCommand.FromAction(a => NavigateToManageMembership());

            _messenger.Subscribe<MonitorResultMessage>(this, HandleMonitorResultMessage);
            _messenger.Subscribe<DogPhotoMessage>(this, HandleDogPhotoMessage);
            _messenger.Subscribe<DogBreedMessage>(this, HandleDogBreedMessage);
            _messenger.Subscribe<ChangeGoalMessage>(this, HandleChangeGoalMessage);
        }

        public async Task ConfirmRemoveDog()
        {
            // The network check runs first, and without a connection the method returns before any
            // removal dialog is shown.
            var networkOk = await NetworkConnectionAvailable();
            if (!networkOk) {
                return;
            }
            // The membership lookup and every dialog run inside a main-thread callback. The
            // returned task completes once the callback is queued, not when the user answers or
            // removal finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Maybe<Membership> membership = await _dog.GetMembership(_sdk);
                
                // A dog with a MembershipId whose lookup returns no value is refused, because its
                // membership cannot be checked.
                if (_dog.MembershipId != null && !membership.HasValue)
                {
                    await DisplayFailedToRemoveDogDialog();
                }
                else if (membership.HasValue && membership.Value.BenefactorId == _state.UserId)
                {
                    // This branch is reached when the membership exists and its BenefactorId
                    // equals _state.UserId. The current user pays for it, so the same failure
                    // dialog is shown instead of the prompt.
                    await DisplayFailedToRemoveDogDialog();
                }
                else if (await Dialogs.DisplayAlert(DogsResources.EditProfileRemoveDogTitle,
                    string.Format(DogsResources.EditProfileRemoveDogContent, Name),
                    CommonResources.DialogYes, CommonResources.DialogNo))
                {
                    // Only a Yes answer reaches removal. A dog with no MembershipId and no
                    // membership goes straight to this prompt.
                    await RemoveDog();
                }
            });
        }

        public async Task UpdateMembership(Dog dog)
        {
            // HasMembership is cleared before the await, so it reads false while the lookup runs
            // and stays false when no membership is found.
            HasMembership = false;
            Maybe<Membership> membership = await dog.GetMembership(_sdk);
            if (membership.HasValue)
            {
                var utctime = membership.Value.Created.At;
                // Only the year, month and day of the creation time are kept, and they are then
                // formatted as month and year. Any two days in the same month therefore produce
                // the same member-since text.
                var date = new AlviVel.Common.Time.Date(utctime.Year, utctime.Month, utctime.Day);
                // If _dateTimeProvider is null, membershipSince is null and string.Format inserts
                // an empty string in its place.
                var membershipSince = _dateTimeProvider?.Get(date, DateTimeViewFormat.MonthAndYear);
                HasMembership = true;
                MembershipSinceMessage = string.Format(AlviVelLifeResources.MemberSince, membershipSince);
            }
        }

        private async Task ShareDog()
        {
            var networkOk = await NetworkConnectionAvailable();
            if (!networkOk) return;

            // A new share page model is built for the current dog on each call, and its page is
            // fetched through the page cache before being pushed modally.
            var shareOwnershipPageModel = new ShareOwnershipPageModel(_dog);
            var page = this.GetPageFromCache(shareOwnershipPageModel);
            try
            {
                await this.PushModalPageAsync(page);
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        private async Task RemoveDog()
        {
            // unexpected carries any failure out of the inner catch. The error page is then pushed
            // from the finally block, after IsBusy has been reset.
            Exception unexpected = null;
            var networkOk = await NetworkConnectionAvailable();
            if (!networkOk) return;
            try
            {
                try
                {
                    var api = AlviVelIoC.Resolve<IAlviVelApiService>();
                    var appState = AlviVelIoC.Resolve<IApplicationState>();

                    this.IsBusy = true;
                    // The API result j is used only as a success flag, and the local delete runs
                    // only when it is non-null.
                    var j = await api.RemoveDog(appState.UserId, _dog.Id);
                    if(j != null) {
                        var sqliteStore = AlviVelIoC.Resolve<IAlviVelDatabase>();
                        await sqliteStore.DogRepository.Delete(_dog);
                    }
                    // IsBusy is cleared before the null check, so the throw below leaves the page
                    // idle. The finally block clears it again for every other failure.
                    IsBusy = false;
                    if (j == null)
                        throw new AlviVelApiServiceException("Problem deleting dog from API, expected dog object, result was null", AlviVelException.ExternalCode.RemoveDogFailure);
                    // The Removed message goes out before the modal closes, so listeners are told
                    // about the removal even if the pop then fails.
                    _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Removed));
                    try
                    {
                        await this.PopModalPageAsync(true);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e)));
                    unexpected = e;
                }
            }
            finally
            {
                IsBusy = false;
                if (unexpected != null) {
                    // A new error page instance is pushed each time. It uses the exception's own
                    // code when it is an AlviVelException and the fallback code otherwise.
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(m =>
                    {
                        // Fallback code shown when the error is not a AlviVelException and so
                        // carries no code of its own.
                        var errorCode = 1706;
                        if (unexpected is AlviVelException ppEx) {
                            errorCode = (int) ppEx.Code;
                        }
                        m.Report(unexpected.Message, errorCode, true);
                    }, true);
                }
            }
        }

        public ICommand ShareDogCommand
        {
            get => GetField<ICommand>(nameof(ShareDogCommand));
            set => SetField(value, nameof(ShareDogCommand));
        }

        public ICommand RemoveDogCommand
        {
            get => GetField<ICommand>(nameof(RemoveDogCommand));
            set => SetField(value, nameof(RemoveDogCommand));
        }

        public ICommand NotYetAMemberTappedCommand
        {
            get => GetField<ICommand>(nameof(NotYetAMemberTappedCommand));
            set => SetField(value, nameof(NotYetAMemberTappedCommand));
        }

        public ICommand NavigateToManageMembershipCommand
        {
            get => GetField<ICommand>(nameof(NavigateToManageMembershipCommand));
            set => SetField(value, nameof(NavigateToManageMembershipCommand));
        }

        private void NotYetAMemberTapped() => OpenUrlHelper.AlviVelLifeFindOutMore();
        private void NavigateToManageMembership() => OpenUrlHelper.AlviVelLifeManageMembership();

        /// <summary>
        /// Base disposal runs first, and the null-conditional calls let disposal finish when no
        /// messenger is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            _messenger?.Unsubscribe<MonitorResultMessage>(this);
            _messenger?.Unsubscribe<DogPhotoMessage>(this);
            _messenger?.Unsubscribe<DogBreedMessage>(this);
            _messenger?.Unsubscribe<ChangeGoalMessage>(this);
        }

        /// <summary>
        /// Both refusal branches of ConfirmRemoveDog use this dialog, which inserts the dog's Name
        /// into the failure text.
        /// </summary>
        private async Task DisplayFailedToRemoveDogDialog() 
        {
            await Dialogs.DisplayAlert(DogsResources.RemoveDogFailed,
                string.Format(DogsResources.RemoveDogFailedMembership, Name),
                CommonResources.DialogOk);
        }
    }
}
