/*
 * Declares the application-state contract that the services here depend on. It covers persisted
 * identity, tokens, flags and timestamps, in-memory view state, and the Clear and ClearAuthOnly
 * resets.
 */
using AlviVel.Common.Interfaces;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Purchasing;
using System;

namespace AlviVel.Mobile.State
{
    public interface IApplicationState
    {
        ILogger Logger { get; set; }

        bool VerifyMagicCode { get; set; }

        bool UpgradePreviouslyCompleted { get; set; }

        /// <summary>
        /// In ApplicationState, this is true only when a legacy id exists and the upgrade is not
        /// yet marked complete.
        /// </summary>
        bool IsUpgradingFromV1();

        Guid LegacyUserId { get; set; }

        Guid AuthId { get; set; }

        Guid UserId { get; set; }

        string Email { get; set; }

        Guid SelectedDogId { get; set; }

        bool HasUserId { get; }

        bool HasNoAuthToken { get; }

        string OAuthAccessToken { get; set; }

        UtcTime OAuthAccessTokenExpiry { get; set; }

        string OAuthRefreshToken { get; set; }

        int SchemaVersion { get; set; }

        /// <summary>
        /// Get-only because ApplicationState generates and stores an id on the first read when none
        /// exists.
        /// </summary>
        Guid DeviceId { get; }

        /// <summary>
        /// Clear resets the settings tied to sign-in, while ClearAuthOnly resets only the token
        /// pair and the expiry.
        /// </summary>
        void Clear();
        void ClearAuthOnly();

        /// <summary>
        /// In ApplicationState, these view flags and the legacy profile fields are held in memory
        /// and not persisted.
        /// </summary>
        bool DayViewIsVisible { get; set; }

        bool WeightDetailViewIsVisible { get; set; }

        bool BadgeDetailViewIsVisible { get; set; }

        bool MarketingConsentComplete { get; set; }

        bool IsOnboarding { get; set; }

        string LegacyEmailAddress { get; set; }

        string LegacyFirstName { get; set; }

        string LegacyLastName { get; set; }

        Date CurrentViewedDetailDate { get; set; }

        bool HasDogs { get; set; }

        bool IsBodyConditionInIdealWeightFlow { get; set; }

        string DeviceToken { get; set; }

        Guid InstallationId { get; set; }

        Maybe<UtcTime> FetchNudgeModalLastDismissed { get; set; }

        string RegisteredTags { get; set; }

        Guid LastHandledRemoteMessageId { get; set; }

        bool HasOccurrencesSyncUpdated { get; set; }

        bool IsInSignInFlow { get; set; }

        bool HasDismissedFetchPPLAdvert { get; set; }

        bool HasDismissedTabAdvert { get; set; }

        /// <summary>
        /// Nothing unless the order id, product id and receipt token are all non-empty.
        /// </summary>
        Maybe<Purchase> LastRestoredPurchase { get; set; }

        UtcTime LastActivityUpload { get; set; }

        UtcTime LastStepBlocksUpload { get; set; }

        bool AllowPingOnNewFix { get; set; }
    }

}
