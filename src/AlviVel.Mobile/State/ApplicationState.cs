/*
 * Keeps the app's foreground flag and its persisted user state. FormsApplicationLifecycle turns
 * lifecycle status events into a Foregrounded flag. ApplicationState gives each persisted property
 * a settings key and a typed default. Getters read through the static ISettings, and setters go
 * through UpdateSetting. Guid identity fields are stored as text and parsed back by GetId. Logger
 * must be set before any read or write fails, because both catch blocks dereference it. Clear and
 * ClearAuthOnly each reset a group of keys to their defaults.
 */
using System;
using System.Collections.Generic;
using AlviVel.Mobile.Models.Purchasing;
using AlviVel.Mobile.Settings;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Mobile.State
{
    /// <summary>
    /// Foregrounded is false from construction until the first Started or Resumed event arrives.
    /// </summary>
    public class FormsApplicationLifecycle : IApplicationLifecycle
    {
        public FormsApplicationLifecycle(IFormsApplicationLifecycle application)
        {
            // Only events raised after this subscription are seen, and the handler is the only
            // writer of Foregrounded.
            application.ApplicationLifecycleStatusChanged += ApplicationLifecycleStatusChanged;
        }

        private void ApplicationLifecycleStatusChanged(object? sender, FormsApplicationLifecycleEventArgs e)
        {
            // Started and Resumed mean foreground and Sleep means background. Any other status
            // throws InvalidOperationException inside the event handler and leaves Foregrounded
            // unchanged.
            Foregrounded = e.Status switch
            {
                FormsApplicationLifecycleStatus.Started => true,
                FormsApplicationLifecycleStatus.Resumed => true,
                FormsApplicationLifecycleStatus.Sleep => false,
                _ => throw new InvalidOperationException()
            };
        }

        public bool Foregrounded { get; private set; }
    }

    /// <summary>
    /// Carries one lifecycle status from the raising application object to the handler above.
    /// </summary>
    public class FormsApplicationLifecycleEventArgs : EventArgs
    {
        public FormsApplicationLifecycleEventArgs(FormsApplicationLifecycleStatus status)
        {
            Status = status;
        }

        public FormsApplicationLifecycleStatus Status { get; }
    }

    /// <summary>
    /// Most persisted properties pair a key constant with a default constant. A missing key yields
    /// the default without writing it, except for DeviceId, which writes on its first read.
    /// </summary>
    public class ApplicationState : IApplicationState, AlviVel.Sdk.Parts.IOccurrencesSyncState
    {
        /// <summary>
        /// This field is static and each constructor call assigns it, so every instance reads and
        /// writes through the settings passed most recently.
        /// </summary>
        private static ISettings? _settings;

        /// <summary>
        /// These values are returned when a key is absent and are written back by Clear, so
        /// changing one changes both the first-run value and the value after Clear.
        /// </summary>
        private static readonly bool VerifyMagicCodeDefault = false;
        private static readonly Guid AuthIdDefault = Guid.Empty;
        private static readonly Guid UserIdDefault = Guid.Empty;
        private static readonly string? EmailAddressDefault = null;
        private static readonly string? OAuthAccessTokenDefault = null;
        private static readonly UtcTime OAuthAccessTokenExpiryDefault = UtcTime.Undefined;
        private static readonly string? OAuthRefreshTokenDefault = null;
        private static readonly Guid SelectedDogIdDefault = Guid.Empty;
        private static readonly int SchemaVersionDefault = 0;
        private static readonly bool UpgradedFromV1Default = false;
        private static readonly bool MarketingConsentCompleteDefault = false;
        private static readonly bool IsOnboardingDefault = false;
        private static readonly string? DeviceTokenDefault = null;
        private static readonly Guid InstallationIdDefault = Guid.Empty;
        private static readonly bool HasDogsKeyDefault = false;
        private static readonly Maybe<UtcTime> FetchNudgeModalLastDismissedDefault = Maybe<UtcTime>.Nothing;
        private static readonly string RegisteredTagsDefault = "";
        private static readonly Guid LastHandledRemoteMessageIdDefault = Guid.Empty;
        private static readonly bool HasOccurrencesSyncUpdatedDefault = false;
        private static readonly bool IsInSignInFlowDefault = false;
        private static readonly bool HasDismissedFetchPPLAdvertDefault = false;
        private static readonly bool HasDismissedTabAdvertDefault = false;
        private static readonly UtcTime LatestCloudActivityUploadDefault = UtcTime.Undefined;
        /// <summary>
        /// Unlike the other flags this one defaults to true, so Clear turns pinging back on.
        /// </summary>
        private static readonly bool DefaultAllowPingOnNewFix = true;
        private static readonly string RestoredPurchaseOrderIdDefault = string.Empty;
        private static readonly string RestoredPurchaseProductIdDefault = string.Empty;
        private static readonly string RestoredPurchaseReceiptTokenDefault = string.Empty;

        /// <summary>
        /// These are the stored keys. Renaming one makes existing stored values unreachable, and
        /// the property falls back to its default.
        /// </summary>
        private const string VerifyMagicCodeKey = "verifyMagicCode_key";
        private const string AuthIdKey = "authGuid_key";
        private const string UserIdKey = "userGuid_key";
        private const string LegacyUserIdKey = "legacyUserGuid_key";
        private const string EmailAddressKey = "userEmail_key";
        private const string OAuthAccessTokenKey = "oauthAccessToken_key";
        private const string OAuthAccessTokenExpiryKey = "oauthAccessTokenExpiry_key";
        private const string OAuthRefreshTokenKey = "oauthRefreshToken_key";
        private const string SelectedDogIdKey = "selectedDogGuid_key";
        private const string SchemaVersionKey = "schemaVersion_key";
        private const string UpgradedFromV1Key = "upgradedFromV1_key";
        private const string MarketingConsentCompleteKey = "marketingConsentComplete_key";
        private const string IsOnboardingKey = "isOnboarding_key";
        private const string DeviceTokenKey = "deviceToken_Key";
        private const string InstallationIdKey = "installationId_Key";
        private const string HasDogsKey = "hasDogsKey_key";
        private const string FetchNudgeModalLastDismissedKey = "FetchNudgeModalLastDismissed_key";
        private const string RegisteredTagsKey = "RegisteredTags_key";
        private const string LastHandledRemoteMessageIdKey = "LastHandledRemoteMessageId_key";
        private const string HasOccurrencesSyncUpdatedKey = "HasOccurrencesSyncUpdated";
        private const string IsInSignInFlowKey = "IsInSignInFlowKey";
        private const string HasDismissedFetchPPLAdvertKey = "HasDimissedPPLAdverts_Key";
        private const string HasDismissedTabAdvertKey = "HasDismissedTabAdvert_Key";
        /// <summary>
        /// DeviceId has no default constant; its getter creates and stores a new Guid instead.
        /// </summary>
        private const string DeviceIdKey = "DeviceId_key";
        private const string LatestCloudActivityUploadKey = "cloudActivityUpload_key";
        /// <summary>
        /// Used by LastStepBlocksUpload, which uses the same DateTime encoding as
        /// LastActivityUpload.
        /// </summary>
        private const string LatestStepBlocksUploadKey = "stepBlocksUpload_key";
        private const string AllowPingOnNewFixKey = "allowPingOnNewFix_key";
        private const string RestoredPurchaseOrderIdKey = "RestoredPurchaseOrderId_Key";
        private const string RestoredPurchaseProductIdKey = "RestoredPurchaseProductId_Key";
        private const string RestoredPurchaseReceiptTokenKey = "RestoredPurchaseReceiptTokenKey_Key";

        /// <summary>
        /// Read only inside the catch blocks of GetId and UpdateSetting. If it is null when one of
        /// those blocks runs, the log call itself throws.
        /// </summary>
        public ILogger? Logger { get; set; }

        /// <summary>
        /// Not read by any member; LastRestoredPurchase builds its answer from the three
        /// stored strings instead.
        /// </summary>
        private Maybe<Purchase> LastRestoredPurchaseDefault = Maybe<Purchase>.Nothing;

        /// <summary>
        /// Replaces the shared static settings for all instances, not only this one.
        /// </summary>
        public ApplicationState(ISettings settings)
        {
            _settings = settings;
        }


        /// <summary>
        /// Backs the sync-state interface with the persisted HasOccurrencesSyncUpdated flag. The
        /// answer survives restarts until Clear resets it.
        /// </summary>
        public bool Updated() => HasOccurrencesSyncUpdated;
        public void SetUpdated() => HasOccurrencesSyncUpdated = true;
        /// <summary>
        /// A purchase is present only when all three stored strings are non-empty. For example, a
        /// stored order id and product id with an empty receipt token read back as Nothing. The
        /// fourth Purchase argument is always default, so that field does not round-trip.
        /// </summary>
        public Maybe<Purchase> LastRestoredPurchase
        {
            get => 
                RestoredPurchaseOrderId != RestoredPurchaseOrderIdDefault &&
                RestoredPurchaseProductId != RestoredPurchaseProductIdDefault &&
                RestoredPurchaseReceiptToken != RestoredPurchaseReceiptTokenDefault ? 
                    new Purchase(RestoredPurchaseOrderId, RestoredPurchaseProductId, RestoredPurchaseReceiptToken, default).ToMaybe() :
                    Maybe<Purchase>.Nothing;
            set
            {
                // The three fields are written one at a time. If one write fails and is only
                // logged, the getter may see a mix of old and new values.
                if(value.IsSomething())
                {
                    RestoredPurchaseOrderId = value.Value.OrderId;
                    RestoredPurchaseProductId = value.Value.ProductId;
                    RestoredPurchaseReceiptToken = value.Value.ReceiptToken;
                }
                else
                {
                    // Empty strings are the absent marker that the getter checks for.
                    RestoredPurchaseOrderId = RestoredPurchaseOrderIdDefault;
                    RestoredPurchaseProductId = RestoredPurchaseProductIdDefault;
                    RestoredPurchaseReceiptToken = RestoredPurchaseReceiptTokenDefault;
                }    
            } 
        }

        /// <summary>
        /// What if I just restored and purchased received from the OS
        /// </summary>
        public string RestoredPurchaseOrderId
        {
            // Returns string.Empty when nothing has been stored.
            get => _settings!.GetValueOrDefault(RestoredPurchaseOrderIdKey, RestoredPurchaseOrderIdDefault);
            set => UpdateSetting(RestoredPurchaseOrderIdKey, value);
        }
        
        /// <summary>
        /// What if I just restored and purchased received from the OS
        /// </summary>
        public string RestoredPurchaseProductId
        {
            get => _settings!.GetValueOrDefault(RestoredPurchaseProductIdKey, RestoredPurchaseProductIdDefault);
            set => UpdateSetting(RestoredPurchaseProductIdKey, value);
        }
        
        /// <summary>
        /// What if I just restored and purchased received from the OS
        /// </summary>
        public string RestoredPurchaseReceiptToken
        {
            get => _settings!.GetValueOrDefault(RestoredPurchaseReceiptTokenKey, RestoredPurchaseReceiptTokenDefault);
            set => UpdateSetting(RestoredPurchaseReceiptTokenKey, value);
        }

        public bool VerifyMagicCode
        {
            get => _settings!.GetValueOrDefault(VerifyMagicCodeKey, VerifyMagicCodeDefault);
            set => UpdateSetting(VerifyMagicCodeKey, value);
        }

        public string? Email
        {
            get => _settings!.GetValueOrDefault(EmailAddressKey, EmailAddressDefault);
            set => UpdateSetting(EmailAddressKey, value);
        }

        public bool UpgradePreviouslyCompleted
        {
            get => _settings!.GetValueOrDefault(UpgradedFromV1Key, UpgradedFromV1Default);
            set => UpdateSetting(UpgradedFromV1Key, value);
        }

        /// <summary>
        /// True only when a legacy id is stored and the upgrade has not been marked complete. Clear
        /// keeps LegacyUserId, so setting UpgradePreviouslyCompleted is what turns this false.
        /// </summary>
        public bool IsUpgradingFromV1()
        {
            return !UpgradePreviouslyCompleted && LegacyUserId != Guid.Empty;
        }

        public Guid LegacyUserId
        {
            get
            {
                return GetId(LegacyUserIdKey);
            }
            // Stored as text via Guid.ToString, which Guid.Parse in GetId reads back. The other id
            // setters work the same way.
            set => UpdateSetting(LegacyUserIdKey, value.ToString());
        }

        public Guid AuthId
        {
            get
            {
                return GetId(AuthIdKey);
            }
            set => UpdateSetting(AuthIdKey, value.ToString());
        }

        public Guid UserId
        {
            get
            {
                return GetId(UserIdKey);
            }
            set => UpdateSetting(UserIdKey, value.ToString());
        }

        public Guid SelectedDogId
        {
            get
            {
                return GetId(SelectedDogIdKey);
            }
            set => UpdateSetting(SelectedDogIdKey, value.ToString());
        }

        /// <summary>
        /// True for a missing, null or empty token, so both ClearAuthOnly and Clear make it true.
        /// </summary>
        public bool HasNoAuthToken => string.IsNullOrEmpty(OAuthAccessToken);

        public string? OAuthAccessToken
        {
            get => _settings!.GetValueOrDefault(OAuthAccessTokenKey, OAuthAccessTokenDefault);
            set => UpdateSetting(OAuthAccessTokenKey, value);
        }

        public UtcTime OAuthAccessTokenExpiry
        {
            // The getter converts whatever DateTime is stored to UtcTime, including
            // default(DateTime) when the key is missing.
            get => _settings!.GetValueOrDefault(OAuthAccessTokenExpiryKey, default(DateTime)).ToUtcTime();
            set => UpdateSetting(OAuthAccessTokenExpiryKey, value.ToDateTime());
        }

        public string? OAuthRefreshToken
        {
            get => _settings!.GetValueOrDefault(OAuthRefreshTokenKey, OAuthRefreshTokenDefault);
            set => UpdateSetting(OAuthRefreshTokenKey, value);
        }

        /// <summary>
        /// Not reset by Clear, so it outlives sign-out.
        /// </summary>
        public int SchemaVersion
        {
            get => _settings!.GetValueOrDefault(SchemaVersionKey, SchemaVersionDefault);
            set => UpdateSetting(SchemaVersionKey, value);
        }

        public bool MarketingConsentComplete
        {
            get => _settings!.GetValueOrDefault(MarketingConsentCompleteKey, MarketingConsentCompleteDefault);
            set => UpdateSetting(MarketingConsentCompleteKey, value);
        }

        public bool IsOnboarding
        {
            get => _settings!.GetValueOrDefault(IsOnboardingKey, IsOnboardingDefault);
            set => UpdateSetting(IsOnboardingKey, value);
        }

        public bool HasDogs
        {
            get => _settings!.GetValueOrDefault(HasDogsKey, HasDogsKeyDefault);
            set => UpdateSetting(HasDogsKey, value);
        }

        /// <summary>
        /// Both ids must be non-empty. An unparsable stored id reads as Guid.Empty and so counts as
        /// missing.
        /// </summary>
        public bool HasUserId => (AuthId != Guid.Empty && UserId != Guid.Empty);

        /// <summary>
        /// Resets the keys tied to sign-in. Keys not written here keep their values: SchemaVersion,
        /// UpgradePreviouslyCompleted, LegacyUserId, DeviceToken, InstallationId, RegisteredTags,
        /// IsInSignInFlow, HasDismissedTabAdvert, both upload times, the restored purchase and
        /// DeviceId. The in-memory view flags are left as they are too.
        /// </summary>
        public void Clear()
        {
            // Writes the text of Guid.Empty, which GetId parses back to Guid.Empty, so HasUserId
            // becomes false.
            AuthId = AuthIdDefault;
            UserId = UserIdDefault;
            Email = EmailAddressDefault;
            OAuthAccessToken = OAuthAccessTokenDefault;
            OAuthAccessTokenExpiry = OAuthAccessTokenExpiryDefault;
            OAuthRefreshToken = OAuthRefreshTokenDefault;
            VerifyMagicCode = VerifyMagicCodeDefault;
            SelectedDogId = SelectedDogIdDefault;
            MarketingConsentComplete = MarketingConsentCompleteDefault;
            IsOnboarding = IsOnboardingDefault;
            HasDogs = HasDogsKeyDefault;
            FetchNudgeModalLastDismissed = FetchNudgeModalLastDismissedDefault;
            LastHandledRemoteMessageId = LastHandledRemoteMessageIdDefault;
            HasOccurrencesSyncUpdated = HasOccurrencesSyncUpdatedDefault;
            HasDismissedFetchPPLAdvert = HasDismissedFetchPPLAdvertDefault;
            AllowPingOnNewFix = DefaultAllowPingOnNewFix;
        }

        /// <summary>
        /// Drops only the tokens and expiry. AuthId and UserId stay, so HasUserId can still be true
        /// while HasNoAuthToken is also true.
        /// </summary>
        public void ClearAuthOnly()
        {
            OAuthAccessToken = OAuthAccessTokenDefault;
            OAuthAccessTokenExpiry = OAuthAccessTokenExpiryDefault;
            OAuthRefreshToken = OAuthRefreshTokenDefault;
        }

        /// <summary>
        /// These auto-properties live in memory only, so a new instance starts them at their type
        /// defaults.
        /// </summary>
        public bool DayViewIsVisible { get; set; }

        public bool WeightDetailViewIsVisible { get; set; }

        public bool BadgeDetailViewIsVisible { get; set; }

        public string? LegacyEmailAddress { get; set; }

        public string? LegacyFirstName { get; set; }

        public string? LegacyLastName { get; set; }

        public Date CurrentViewedDetailDate { get; set; }

        public bool IsBodyConditionInIdealWeightFlow { get; set; }

        public string? DeviceToken
        {
            get => _settings!.GetValueOrDefault(DeviceTokenKey, DeviceTokenDefault);
            set => UpdateSetting(DeviceTokenKey, value);
        }

        /// <summary>
        /// Stored as a Guid value directly, unlike the id properties that go through text and
        /// GetId.
        /// </summary>
        public Guid InstallationId
        {
            get => _settings!.GetValueOrDefault(InstallationIdKey, InstallationIdDefault);
            set => UpdateSetting(InstallationIdKey, value);
        }

        public Maybe<UtcTime> FetchNudgeModalLastDismissed
        {
            get
            {
                // default(DateTime) marks Nothing, both when the key is missing and when Nothing
                // was written.
                var result = _settings!.GetValueOrDefault(FetchNudgeModalLastDismissedKey, default(DateTime));
                return result == default
                    ? Maybe<UtcTime>.Nothing
                    : result.ToUtcTime().ToMaybe();
            }
            set
            {
                // Nothing is written as default(DateTime), so a Something whose DateTime equals
                // that default would read back as Nothing.
                var dateTimeValue = value.HasValue
                    ? value.Value.ToDateTime()
                    : default;

                UpdateSetting(FetchNudgeModalLastDismissedKey, dateTimeValue);
            }
        }

        public bool HasOccurrencesSyncUpdated
        {
            get => _settings!.GetValueOrDefault(HasOccurrencesSyncUpdatedKey, HasOccurrencesSyncUpdatedDefault);
            set => UpdateSetting(HasOccurrencesSyncUpdatedKey, value);
        }

        public bool IsInSignInFlow
        {
            get => _settings!.GetValueOrDefault(IsInSignInFlowKey, IsInSignInFlowDefault);
            set => UpdateSetting(IsInSignInFlowKey, value);
        }

        /// <summary>
        /// Reads back an empty string, not null, when nothing has been stored.
        /// </summary>
        public string? RegisteredTags
        {
            get => _settings!.GetValueOrDefault(RegisteredTagsKey, RegisteredTagsDefault);
            set => UpdateSetting(RegisteredTagsKey, value);
        }

        public Guid LastHandledRemoteMessageId
        {
            get => _settings!.GetValueOrDefault(LastHandledRemoteMessageIdKey, LastHandledRemoteMessageIdDefault);
            set => UpdateSetting(LastHandledRemoteMessageIdKey, value);
        }

        public bool HasDismissedFetchPPLAdvert
        {
            get => _settings!.GetValueOrDefault(HasDismissedFetchPPLAdvertKey, HasDismissedFetchPPLAdvertDefault);
            set => UpdateSetting(HasDismissedFetchPPLAdvertKey, value);
        }
        
        public bool HasDismissedTabAdvert
        {
            get => _settings!.GetValueOrDefault(HasDismissedTabAdvertKey, HasDismissedTabAdvertDefault);
            set => UpdateSetting(HasDismissedTabAdvertKey, value);
        }

        public UtcTime LastActivityUpload
        {
            // Until the first upload time is recorded, this returns default(DateTime) converted to
            // UtcTime.
            get => _settings!.GetValueOrDefault(LatestCloudActivityUploadKey, default(DateTime)).ToUtcTime();
            set => UpdateSetting(LatestCloudActivityUploadKey, value.ToDateTime());
        }
        
        public UtcTime LastStepBlocksUpload
        {
            get => _settings!.GetValueOrDefault(LatestStepBlocksUploadKey, default(DateTime)).ToUtcTime();
            set => UpdateSetting(LatestStepBlocksUploadKey, value.ToDateTime());
        }

        public bool AllowPingOnNewFix
        {
            get => _settings!.GetValueOrDefault(AllowPingOnNewFixKey, DefaultAllowPingOnNewFix);
            set => UpdateSetting(AllowPingOnNewFixKey, value);

        }

        /// <summary>
        /// Created lazily. The first read with no stored id makes a new Guid and stores it, and
        /// later reads return that stored value.
        /// </summary>
        public Guid DeviceId
        {
            get
            {
                var id = _settings!.GetValueOrDefault(DeviceIdKey, default(Guid));
                if (id == Guid.Empty)
                {
                    id = Guid.NewGuid();
                    // If this write fails it is only logged. The next read then sees Guid.Empty
                    // again and returns a different new Guid.
                    UpdateSetting(DeviceIdKey, id);
                }

                return id;
            }
        }

        /// <summary>
        /// Returns Guid.Empty for a missing, empty or unparsable value. A parse failure is logged
        /// under the key and not rethrown.
        /// </summary>
        private Guid GetId(string settingsKey)
        {
            var guid = Guid.Empty;

            try
            {
                var val = _settings!.GetValueOrDefault(settingsKey, (string?)null);

                // Guid.Parse throws FormatException on badly formed text, which lands in the catch
                // below.
                if (!string.IsNullOrEmpty(val)) guid = Guid.Parse(val);
            }
            catch (Exception exGuid)
            {
                Logger!.Log(LogEntry.Error(this, LogData.Create(exGuid, "Error in GetId", settingsKey)));
            }

            return guid;
        }

        /// <summary>
        /// Every setter goes through here. A failing write is logged and swallowed, so callers get
        /// no error.
        /// </summary>
        private void UpdateSetting<T>(string settingsKey, T value)
        {
            try
            {
                _settings!.AddOrUpdateValue(settingsKey, value);
            }
            catch (Exception exception)
            {
                Logger!.Log(LogEntry.Error(this, LogData.Create(exception, "Error in UpdateSettings", settingsKey)));
            }
        }
    }
}
