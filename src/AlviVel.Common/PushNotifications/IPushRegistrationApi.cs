/*
 * Adds or removes push notification registrations for an app installation identified by a Guid.
 * Each call carries a non-empty client secret token and reports its outcome as a Result.
 */
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.PushNotification.Dto;
using System;
using System.Threading.Tasks;

namespace AlviVel.Common.PushNotifications
{
    public interface IPushRegistrationApi
    {
        Task<Result> RegisterForNotification(
            Guid installationId,
            PushRegistrationDto pushRegistration,
            NonEmptyString clientSecretToken);

        Task<Result> DeregisterForAllNotification(
            Guid installationId,
            NonEmptyString clientSecretToken);
    }
}
