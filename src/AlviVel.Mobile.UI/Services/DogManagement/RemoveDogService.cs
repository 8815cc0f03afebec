/*
 * Handles a user's request to remove a dog. TryRemoveDog first checks for an active membership
 * through the SDK and stops with an alert if the check fails or a membership exists; otherwise it
 * asks the user to confirm. On confirmation the dog is removed through the API, then deleted
 * locally, other listeners are told via a DogProfileMessage, and the modal is closed. Any
 * exception in that sequence is logged and shown in an error modal.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Identification;
using AlviVel.Sdk.Parts;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Connections.API;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Common.Logging;

namespace AlviVel.Mobile.UI.Services.DogManagement
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    public class RemoveDogService : IRemoveDogService
    {
        private readonly IMembershipSdkPart _membershipSdkPart;
        private readonly IAlertDialogs _alertDialogs;
        private readonly IMessenger _messenger;
        private readonly IModalService _modalService;

        private readonly IAlviVelApiService _alviVelApiService;
        private readonly IApplicationState _applicationState;
        private readonly IAlviVelDatabase _alviVelDatabase;
        private readonly ILogger _logger;

        public RemoveDogService(IMembershipSdkPart membershipSdkPart, IAlertDialogs alertDialogs, IMessenger messenger,
            IModalService modalService, IAlviVelApiService alviVelApiService, IApplicationState applicationState, 
            IAlviVelDatabase alviVelDatabase, ILogger logger)
        {
            _membershipSdkPart = membershipSdkPart;
            _alertDialogs = alertDialogs;
            _messenger = messenger;
            _modalService = modalService;

            _alviVelApiService = alviVelApiService;
            _applicationState = applicationState;

            _alviVelDatabase = alviVelDatabase;
            _logger = logger;
        }

        public async Task TryRemoveDog(Dog dog)
        {
            // The dog's id is wrapped as a typed Id for the membership check.
            var membershipCheckResult = await _membershipSdkPart.HasActiveMembershipNowForUser(new Id<AlviVel.Common.Domain.Dog>(dog.Id));
            
            if (membershipCheckResult.Failed)
            {
                await CannotRemoveDogDueToMembershipCheckFail(dog);
                return;
            }

            // True means the dog still has an active membership, which blocks removal.
            if (membershipCheckResult.Data.Value)
            {
                await CannotRemoveDogDueToMembershipPresent();
                return;
            }

            // The dog's name fills the dialog text; nothing happens if the user answers no.
            var userConfirmedRemoval = await _alertDialogs.DisplayAlert(DogsResources.DogProfileEditRemoveDogTitle,
                String.Format(DogsResources.DogProfileEditRemoveDogContent, dog.Name), CommonResources.DialogYes,
                CommonResources.DialogNo);

            if (userConfirmedRemoval)
            {
                await RemoveDog(dog);
            }
        }

        private async Task RemoveDog(Dog dog)
        {
            // The exception is kept so the error modal is pushed from finally only when something
            // failed.
            Exception unexpected = null;
            try
            {
                var result = await _alviVelApiService.RemoveDog(_applicationState.UserId, dog.Id);
                // The local copy is deleted only after the API returns a result; a null result
                // deletes nothing and throws, sending control to the catch.
                if (result != null) await _alviVelDatabase.DogRepository.Delete(dog);
                if(result == null) throw new AlviVelApiServiceException("Problem deleting dog from API, expected dog object, result was null", AlviVelException.ExternalCode.RemovingDog);
                _messenger.Send(new DogProfileMessage(dog, DogProfileMessage.Status.ChangedByRemove));
                // Popping the modal is inside the try, so a failure there also leads to the error
                // modal.
                await _modalService.Pop(true);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex)));
                unexpected = ex;
            }
            finally
            {
                if (unexpected != null)
                    await _modalService.PushErrorModal(unexpected, AlviVelException.ExternalCode.RemovingDog, true);
            }
        }

        private async Task CannotRemoveDogDueToMembershipPresent()
        {
            await _alertDialogs.DisplayAlert(DogsResources.RemoveDogFailed,
                DogsResources.RemoveDogFailedMembership,
                CommonResources.DialogOk);
        }

        private async Task CannotRemoveDogDueToMembershipCheckFail(Dog dog)
        {
            // The failed-check message is chosen by the dog's sex.
            var description = dog.IsFemale
                ? DogsResources.RemoveDogFailedMembershipCheckFemale
                : DogsResources.RemoveDogFailedMembershipCheckMale;

            await _alertDialogs.DisplayAlert(DogsResources.RemoveDogFailed, description, CommonResources.DialogOk);
        }
    }
}
