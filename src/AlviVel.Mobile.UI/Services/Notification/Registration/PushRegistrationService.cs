/*
 * Registers and deregisters this device's installation for push notifications through a remote
 * API, and keeps the local record of registered tags in step with what succeeded. Both operations
 * first read the stored PushRegistration, then create a client secret token for a fixed audience
 * and call the API keyed by the installation id. The tag store changes only after the API reports
 * success: Register adds the submitted tags and Deregister clears them all. Every failure path
 * returns a Result.Failure.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Authentication;
using AlviVel.Common.ClientSecretTokenAuth.Client;
using AlviVel.Common.Error;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.PushNotifications;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.PushNotification.Dto;
using AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations;
using AlviVel.Mobile.Utilities.Utilities;
using IClientSecretToken = AlviVel.Common.ClientSecretTokenAuth.Client.IClientSecretToken;

namespace AlviVel.Mobile.UI.Services.Notification.Registration {
    public class PushRegistrationService : IPushRegistrationService {
        public static readonly ErrorDefinition FailRegistration = E.Define("FailRegistration", "Push Notification Registration Fail");
        public static readonly ErrorDefinition EmtpyTagList = E.Define("EmptyTagList", "No tag to register for Push Notification");
        public static readonly ErrorDefinition FailDeregistration = E.Define("FailDeregistration", "Push Notification Deregistration Fail");
        private readonly IStored<PushRegistration> _pushRegistrationStore;
        private readonly IPushRegistrationApi _pushRegistrationApi;
        private readonly IClientSecretToken _clientSecretToken;
        private readonly IDevicePlatformService _devicePlatform;
        private readonly ITagRegistrationStore _tagRegistrationStore;

        public PushRegistrationService(
            IStored<PushRegistration> pushRegistrationStore, 
            IPushRegistrationApi pushRegistrationApi,
            IClientSecretToken clientSecretToken,
            IDevicePlatformService devicePlatform,
            ITagRegistrationStore tagRegistrationStore) {
            _pushRegistrationStore = pushRegistrationStore;
            _pushRegistrationApi = pushRegistrationApi;
            _clientSecretToken = clientSecretToken;
            _devicePlatform = devicePlatform;
            _tagRegistrationStore = tagRegistrationStore;
        }

        public async Task<Result> Register(List<string> tagList) {
            // An empty list is rejected before any storage read or network call, so the caller
            // gets EmtpyTagList instead of a request with no tags.
            if (!tagList.Any()) return Result.Failure(EmtpyTagList);
            
            var pushRegistrationGetResult = await _pushRegistrationStore.Get();
            // Without a stored token and installation id nothing can be sent, so the store's own
            // error is passed through unchanged; for PushRegistrationStore that error is
            // NotStored.
            if (pushRegistrationGetResult.Failed) return Result.Failure(pushRegistrationGetResult.Error.Value);
            
            var pushRegistrationRequestResult = MakeRegistrationRequest(pushRegistrationGetResult.Data.Value, tagList);

            // A new client secret token is created on every call and wrapped as a NonEmptyString
            // for the API call.
            var clientToken = _clientSecretToken.Create(IdentitySettings.ValvoLioerviceAudience);
            var registrationResult = await _pushRegistrationApi.RegisterForNotification(pushRegistrationGetResult.Data.Value.InstallationId, pushRegistrationRequestResult, new NonEmptyString(clientToken));
            // The API's own error detail is dropped here, and callers only see FailRegistration.
            if (registrationResult.Failed) return Result.Failure(FailRegistration);
            
            // Tags are recorded only after the API has accepted them. A failed call leaves the
            // store unchanged, so the same tags still count as missing on the next attempt.
            _tagRegistrationStore.AddTags(tagList);
            return Result.Success();
        }

        /// <summary>
        /// Removes all notification registrations for the installation rather than a chosen subset
        /// of tags, which is why the whole local tag store is cleared on success.
        /// </summary>
        public async Task<Result> Deregister() {
            var pushRegistrationGetResult = await _pushRegistrationStore.Get();
            if (pushRegistrationGetResult.Failed) return Result.Failure(pushRegistrationGetResult.Error.Value);
            var clientToken = _clientSecretToken.Create(IdentitySettings.ValvoLioerviceAudience);
            var deregistrationResult = await _pushRegistrationApi.DeregisterForAllNotification(pushRegistrationGetResult.Data.Value.InstallationId, new NonEmptyString(clientToken));
            if (deregistrationResult.Failed) return Result.Failure(FailDeregistration);
            _tagRegistrationStore.Clear();
            return Result.Success();
        }

        /// <summary>
        /// The request carries the raw token string, the platform reported by the device platform
        /// service, and the tags, in that order.
        /// </summary>
        private PushRegistrationDto MakeRegistrationRequest(PushRegistration pushRegistration, List<string> tagList) {
            return new(pushRegistration.Token.Value, _devicePlatform.CurrentPlatform(), tagList);
        }
    }
}
