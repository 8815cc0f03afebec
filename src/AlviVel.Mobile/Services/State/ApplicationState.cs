using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Client.Auth;
using AlviVel.Mobile.PageModels.Menu;
using AlviVel.Mobile.Settings;
using System;

namespace AlviVel.Mobile.Services.State
{
    /// <summary>
    /// Application state pertaining to the mobile application.
    /// </summary>
    public class ApplicationState : IApplicationState
    {
        private static readonly bool VerifyMagicCodeDefault = false;

        private static readonly Guid AuthIdDefault = Guid.Empty;
        
        private static readonly Guid UserIdDefault = Guid.Empty;

        private static readonly Guid LegacyUserIdDefault = Guid.Empty;

        private static readonly string EmailAddressDefault = null;

        private static readonly string OAuthAccessTokenDefault = null;

        private static readonly UtcTime OAuthAccessTokenExpiryDefault = UtcTime.Undefined;

        private static readonly UtcTime LatestCloudActivityUploadDefault = UtcTime.Undefined;

        private static readonly UtcTime LatestStepBlocksUploadDefault = UtcTime.Undefined;

        private static readonly string OAuthRefreshTokenDefault = null;

        private static readonly Guid SelectedDogIdDefault = Guid.Empty;

        private static readonly int SchemaVersionDefault = 0;

        private static readonly bool UpgradedFromV1Default = false;

        private static readonly bool TermsOfUseAgreedToDefault = false;

        private static readonly bool PrivacyPolicyUnderstoodDefault = false;

        private static readonly bool MarketingConsentCompleteDefault = false;

        private static readonly bool IsOnboardingDefault = false;

        private static readonly bool HasDogsKeyDefault = false;

        /// <summary>
        /// Static, so constructing a second ApplicationState replaces the store for every instance.
        /// </summary>
        private static ISettings _settings;

        private const string VerifyMagicCodeKey = "verifyMagicCode_key";
        
        private const string AuthIdKey = "authGuid_key";

        private const string UserIdKey = "userGuid_key";

        private const string LegacyUserIdKey = "legacyUserGuid_key";

        private const string EmailAddressKey = "userEmail_key";

        private const string OAuthAccessTokenKey = "oauthAccessToken_key";
        
        private const string OAuthAccessTokenExpiryKey = "oauthAccessTokenExpiry_key";

        private const string LatestCloudActivityUploadKey = "cloudActivityUpload_key";

        private const string LatestStepBlocksUploadKey = "stepBlocksUpload_key";

        private const string OAuthRefreshTokenKey = "oauthRefreshToken_key";

        private const string SelectedDogIdKey = "selectedDogGuid_key";

        private const string SchemaVersionKey = "schemaVersion_key";

        private const string UpgradedFromV1Key = "upgradedFromV1_key";

        private const string TermsOfUseAgreedToKey = "termsOfUseAgreedTo_key";

        private const string PrivacyPolicyUnderstoodKey = "privacyPolicyUnderstood_key";

        private const string MarketingConsentCompleteKey = "marketingConsentComplete_key";

        private const string IsOnboardingKey = "isOnboarding_key";

        private const string HasDogsKey = "hasDogsKey_key";

        /// <summary>
        /// Creates the application state backed by the given settings store.
        /// </summary>
        public ApplicationState(ISettings settings)
        {
            _settings = settings;
        }
        
        /// <summary>
        /// Persisted flag; Clear resets it to false.
        /// </summary>
        public bool VerifyMagicCode
        {
            get => _settings.GetValueOrDefault(VerifyMagicCodeKey, VerifyMagicCodeDefault);
            set => _settings.AddOrUpdateValue(VerifyMagicCodeKey, value);
        }

        /// <summary>
        /// The current users email address Stored on this device (after login)
        /// </summary>
        public string Email
        {
            get => _settings.GetValueOrDefault(EmailAddressKey, EmailAddressDefault);
            set => _settings.AddOrUpdateValue(EmailAddressKey, value);
        }
        /// <summary>
        /// Whether the application's upgrade from V1->V2 has previously completed.
        /// </summary>
        public bool UpgradePreviouslyCompleted
        {
            get => _settings.GetValueOrDefault(UpgradedFromV1Key, UpgradedFromV1Default);
            set => _settings.AddOrUpdateValue(UpgradedFromV1Key, value);
        }
        /// <summary>
        /// Whether the user has agreed to the terms of use.
        /// </summary>
        public bool TermsOfUseAgreedTo
        {
            get => _settings.GetValueOrDefault(TermsOfUseAgreedToKey, TermsOfUseAgreedToDefault);
            set => _settings.AddOrUpdateValue(TermsOfUseAgreedToKey, value);
        }
        /// <summary>
        /// Whether the user has confirmed understanding the privacy policy.
        /// </summary>
        public bool PrivacyPolicyUnderstood
        {
            get => _settings.GetValueOrDefault(PrivacyPolicyUnderstoodKey, PrivacyPolicyUnderstoodDefault);
            set => _settings.AddOrUpdateValue(PrivacyPolicyUnderstoodKey, value);
        }

        /// <summary>
        /// Determines whether the upgrade has been performed before.
        /// </summary>
        /// <returns>True if it's an upgrade.</returns>
        public bool IsUpgradingFromV1()
        {
            // A stored legacy id with no completed upgrade means a V1 install still needs
            // migrating.
            return !UpgradePreviouslyCompleted && LegacyUserId != Guid.Empty;
        }

        /// <summary>
        /// The legacy ID for the user. If the user doesn't exist, or it's the first launch, then it is empty.
        /// </summary>
        public Guid LegacyUserId
        {
            get
            {
                var tmpUserId = LegacyUserIdDefault;
                try
                {
                    // Guids are stored as strings. An empty or unparsable value reads back as
                    // Guid.Empty instead of throwing.
                    var tmp = _settings.GetValueOrDefault(LegacyUserIdKey, default(string));
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        tmpUserId = Guid.Parse(tmp);
                    }
                }
                catch (Exception ex)
                {
                    var inner = ex.InnerException;
                }

                return tmpUserId;
            }
            // Setting Guid.Empty stores its string form, which parses back to Guid.Empty.
            set => _settings.AddOrUpdateValue(LegacyUserIdKey, value.ToString());
        }

        /// <summary>
        /// The authentication GUID for the user, which has likely been generated by Auth0. If the user doesn't exist, or it's the first launch, it is empty.
        /// </summary>
        public Guid AuthId
        {
            get
            {
                var tmpAuthId = AuthIdDefault;
                try
                {
                    // Same string storage and empty fallback as LegacyUserId; parse failures are
                    // swallowed.
                    var tmp = _settings.GetValueOrDefault(AuthIdKey, default(string));
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        tmpAuthId = Guid.Parse(tmp);
                    }
                }
                catch (Exception ex)
                {
                    var inner = ex.InnerException;
                }

                return tmpAuthId;
            }
            set => _settings.AddOrUpdateValue(AuthIdKey, value.ToString());
        }

        /// <summary>
        /// The user ID. If the user doesn't exist, or it's the first launch, it is empty.
        /// </summary>
        public Guid UserId
        {
            get
            {
                var tmpUserId = UserIdDefault;
                try
                {
                    // An unreadable stored value yields Guid.Empty, so HasUserId becomes false.
                    var tmp = _settings.GetValueOrDefault(UserIdKey, default(string));
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        tmpUserId = Guid.Parse(tmp);
                    }
                }
                catch (Exception ex)
                {
                    var inner = ex.InnerException;
                }

                return tmpUserId;
            }
            set => _settings.AddOrUpdateValue(UserIdKey, value.ToString());
        }

        /// <summary>
        /// The global selected dog ID. Used to compare with other stored dog IDs, this marks the dog whose fields should be shown.
        /// If a dog has just been loaded/created then save the returned ID the first time by using this. 
        /// </summary>
        public Guid SelectedDogId
        {
            get
            {
                var tmpUserId = SelectedDogIdDefault;
                try
                {
                    // Guid.Empty means no dog is selected; Clear restores it.
                    var tmp = _settings.GetValueOrDefault(SelectedDogIdKey, default(string));
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        tmpUserId = Guid.Parse(tmp);
                    }
                }
                catch (Exception ex)
                {
                    var inner = ex.InnerException;
                }

                return tmpUserId;
            }
            set => _settings.AddOrUpdateValue(SelectedDogIdKey, value.ToString());
        }

        /// <summary>
        /// Whether the AuthToken has been granted.
        /// </summary>
        public bool HasNoAuthToken => string.IsNullOrEmpty(OAuthAccessToken);

        /// <summary>
        /// The OAuth Access Token of this user.
        /// </summary>
        public string OAuthAccessToken
        {
            // A null default means a missing token reads as null, and HasNoAuthToken is then true.
            get => _settings.GetValueOrDefault(OAuthAccessTokenKey, OAuthAccessTokenDefault);
            set => _settings.AddOrUpdateValue(OAuthAccessTokenKey, value);
        }
        /// <summary>
        /// The expiry time of the OAuth Access Token of this user.
        /// </summary>
        public UtcTime OAuthAccessTokenExpiry
        {
            // Stored as a DateTime. When nothing is stored, default(DateTime) is converted on
            // read.
            get => _settings.GetValueOrDefault(OAuthAccessTokenExpiryKey, default(DateTime)).ToUtcTime();
            set => _settings.AddOrUpdateValue(OAuthAccessTokenExpiryKey, value.ToDateTime());
        }

        /// <summary>
        /// The OAuth Refresh token required to renew access for this user.
        /// </summary>
        public string OAuthRefreshToken
        {
            get => _settings.GetValueOrDefault(OAuthRefreshTokenKey, OAuthRefreshTokenDefault);
            set => _settings.AddOrUpdateValue(OAuthRefreshTokenKey, value);
        }

        /// <summary>
        /// Last time the mobile application updated its data to the cloud, if undefined, then there are no updates to local data yet.
        /// </summary>
        public UtcTime LastActivityUpload
        {
            // Stored as a DateTime. When nothing is stored, default(DateTime) is converted on
            // read.
            get => _settings.GetValueOrDefault(LatestCloudActivityUploadKey, default(DateTime)).ToUtcTime();
            set => _settings.AddOrUpdateValue(LatestCloudActivityUploadKey, value.ToDateTime());
        }

        /// <summary>
        /// Last time the mobile application uploaded its step blocks to the cloud, if undefined, then there are no uploads yet.
        /// </summary>
        public UtcTime LastStepBlocksUpload
        {
            // Clear does not reset this value, so step upload progress survives a sign-out.
            get => _settings.GetValueOrDefault(LatestStepBlocksUploadKey, default(DateTime)).ToUtcTime();
            set => _settings.AddOrUpdateValue(LatestStepBlocksUploadKey, value.ToDateTime());
        }

        /// <summary>
        /// Version of the database schema.
        /// </summary>
        public int SchemaVersion
        {
            // Clear does not reset the schema version, because it describes the local database and
            // not the user.
            get => _settings.GetValueOrDefault(SchemaVersionKey, SchemaVersionDefault);
            set => _settings.AddOrUpdateValue(SchemaVersionKey, value);
        }
        
        /// <summary>
        /// Whether the marketing sign has completed / has been seen by the user.
        /// </summary>
        public bool MarketingConsentComplete
        {
            get => _settings.GetValueOrDefault(MarketingConsentCompleteKey, MarketingConsentCompleteDefault);
            set => _settings.AddOrUpdateValue(MarketingConsentCompleteKey, value);
        }

        /// <summary>
        /// Whether the user is flagged as onboarding. This occurs straight after verification.
        /// </summary>
        public bool IsOnboarding
        {
            get => _settings.GetValueOrDefault(IsOnboardingKey, IsOnboardingDefault);
            set => _settings.AddOrUpdateValue(IsOnboardingKey, value);
        }

        /// <summary>
        /// Returns true if <see cref="AuthId"/> and <see cref="UserId"/> are not empty (aka Guid.Empty)
        /// </summary>
        public bool HasUserId => AuthId != Guid.Empty && UserId != Guid.Empty;

        /// <summary>
        /// Clears app state to reset it to factory default values.
        /// </summary>
        public void Clear()
        {
            // Upgrade, consent, schema, and step upload flags are kept on purpose-neutral reset;
            // only user and session values listed here return to defaults.
            AuthId = AuthIdDefault;
            UserId = UserIdDefault;
            Email = EmailAddressDefault;
            OAuthAccessToken = OAuthAccessTokenDefault;
            OAuthAccessTokenExpiry = OAuthAccessTokenExpiryDefault;
            OAuthRefreshToken = OAuthRefreshTokenDefault;
            VerifyMagicCode = VerifyMagicCodeDefault;
            LastActivityUpload = LatestCloudActivityUploadDefault;
            SelectedDogId = SelectedDogIdDefault;
            MarketingConsentComplete = MarketingConsentCompleteDefault;
            IsOnboarding = IsOnboardingDefault;
            HasDogs = HasDogsKeyDefault;
        }

        /// <summary>
        /// Clears the OAuth credentials
        /// </summary>
        public void ClearAuthOnly()
        {
            // Leaves user identity in place, so HasUserId can still be true with no tokens.
            OAuthAccessToken = OAuthAccessTokenDefault;
            OAuthAccessTokenExpiry = OAuthAccessTokenExpiryDefault;
            OAuthRefreshToken = OAuthRefreshTokenDefault;
        }

        /// <summary>
        /// Whether the dayview is currently visible to the user.
        /// </summary>
        public bool DayViewIsVisible { get; set; }

        /// <summary>
        /// Whether a particular detail view is visible (weight)
        /// </summary>
        public bool WeightDetailViewIsVisible { get; set; }

        /// <summary>
        /// Whether a particular detail view is visible (badge)
        /// </summary>
        public bool BadgeDetailViewIsVisible { get; set; }

        /// <summary>
        /// Email that was used when logging in using V1
        /// </summary>
        public string LegacyEmailAddress { get; set; }

        /// <summary>
        /// First name that V1 has on record
        /// </summary>
        public string LegacyFirstName { get; set; }

        /// <summary>
        /// Last name that V1 has on record
        /// </summary>
        public string LegacyLastName { get; set; }

        /// <summary>
        /// Current date when viewing a detail view. CurrentViewedDetailDate.Date
        /// </summary>
        public Date CurrentViewedDetailDate { get; set; }

        /// <summary>
        /// Whether we're currently in the body condition ideal weight flow.
        /// </summary>
        public bool IsBodyConditionInIdealWeightFlow { get; set; }

        /// <summary>
        /// Whether the user has dogs or not.
        /// </summary>
        public bool HasDogs
        {
            // Persisted, unlike the in-memory flags above, and reset by Clear.
            get => _settings.GetValueOrDefault(HasDogsKey, HasDogsKeyDefault);
            set => _settings.AddOrUpdateValue(HasDogsKey, value);
        }
    }
}
