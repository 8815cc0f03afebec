/*
 * Defines an exception that pairs its message with an ExternalCode, and the nested ExternalCode
 * enum of numbered failures. The two constructors differ only in whether they keep an inner
 * exception. Both set Code, which has no setter, so the code stays fixed for the life of the
 * exception. The enum's values fall into numbered ranges, and some names share one value. Code
 * that switches on ExternalCode, or turns a value into its name, has to allow for these aliases.
 */
using System;

namespace AlviVel.Mobile.Utilities.Exceptions
{
    /// <summary>
    /// Exception carrying an <see cref="ExternalCode"/>, the number shown to the user as "(E{code})".
    /// </summary>
    public class AlviVelException : Exception
    {
        /// <summary>
        /// Use this when the failure starts here. The message is passed to Exception.Message as it
        /// is.
        /// </summary>
        public AlviVelException(string message, ExternalCode code)
            : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// Use this when wrapping a caught exception, so its type and stack stay reachable through
        /// InnerException while Code classifies the failure.
        /// </summary>
        public AlviVelException(string message, ExternalCode code, Exception innerException)
            : base(message, innerException)
        {
            Code = code;
        }

        /// <summary>
        /// ExternalCode is an int-backed enum, so (int)Code gives the number the user sees; for
        /// example, ConfirmEmail1204 gives 1204.
        /// </summary>
        public ExternalCode Code { get; }

        /// <summary>
        /// Every value is explicit and a number is never reused for a different meaning. The values
        /// up to 4004 are the ones the older AlviVel.Mobile.AlviVelException used and keep their
        /// numbers. A name that ends in a number (ConfirmEmail1204, MarketingConsent1802) shows
        /// that number on purpose, so it shares it with the older code for the same failure.
        /// </summary>
        public enum ExternalCode
        {
            /// <summary>
            /// No code: the failure was not an AlviVelException. The error page shows no number for it.
            /// </summary>
            Undefined = 0,

            /// <summary>
            /// Values in this range jump, for example from 1013 to 1029. Before a new member takes
            /// a number inside a gap, check that the number is free across the whole enum.
            /// </summary>
            InitGeneralFailure = 1001,
            ResiliencyCancelled = 1002,
            InitDatabaseFailure = 1003,
            InitConfigFailure = 1004,
            DatabaseConnFailure = 1005,

            DatabaseActivityBlockRepoNull = 1006,
            DatabaseActivityBlockConstraint = 1007,
            DatabaseActivityDayRepoNull = 1008,
            DatabaseActivityDayConstraint = 1009,
            DatabaseActivityMonthRepoNull = 1010,
            DatabaseActivityMonthConstraint = 1011,
            DatabaseStepBlockConstraint = 1012,
            DatabaseStepBlockRepoNull = 1013,

            IoCContainerRequired = 1029,
            ConfigSettingNotNull = 1030,

            DogCannotBeNull = 1097,
            UserCannotBeNull = 1098,
            AuthIdCannotBeNull = 1099,
            UserIdCannotBeNull = 1100,
            MagicCodeInvalid = 1101,
            EmailAddressInvalid = 1102,
            PasswordCannotBeNull = 1103,
            DogIdCannotBeNull = 1104,
            MonitorCannotBeNull = 1105,
            MonitorIdCannotBeNull = 1106,
            PhotoIdCannotBeNull = 1107,

            CreateAccountFailure = 1201,
            CreateAccountFailureNoErrors = 1202,
            CreateUserFailure = 1203,
            CreateAccountVerifyFailure = 1204,
            /// <summary>
            /// This is an alias and not a new value. ConfirmEmail1204 and
            /// CreateAccountVerifyFailure compare equal and both convert to 1204. A switch can list
            /// only one of them, since duplicate case labels do not compile, and Enum.ToString for
            /// 1204 may print either name.
            /// </summary>
            ConfirmEmail1204 = CreateAccountVerifyFailure,
            CreateAccountResendVerifyFailure = 1205,
            /// <summary>
            /// This alias works like the one above, this time for 1205.
            /// </summary>
            ConfirmEmail1205 = CreateAccountResendVerifyFailure,
            PasswordCheckFailure = 1206,
            PasswordCheckUserAccountFailure = 1207,
            CreateUserFailureExists = 1208,

            VerifyAccountAuthIdMismatch = 1250,

            SettingsFailure = 1300,
            SettingsFailureNotFound = 1301,

            GetAccountFailure = 1400,
            GetAccountFailureNotFound = 1401,

            ForgotPasswordFailure = 1501,
            ForgotPasswordFailureNoErrors = 1502,

            SignInFailure = 1601,
            SignInFailureNoErrors = 1602,

            GetDogFailure = 1700,
            GetDogFailureNotFound = 1701,
            SaveDogFailure = 1702,
            SaveDogFailureNotFound = 1703,
            GetDogsFailure = 1704,
            GetDogsFailureNotFound = 1705,
            RemoveDogFailure = 1706,
            RemoveDogFailureNotFound = 1707,

            GetMonitorFailure = 1708,
            GetMonitorFailureNotFound = 1709,
            CreateMonitorFailure = 1710,
            CreateMonitorFailureNotFound = 1711,
            AttachMonitorFailure = 1712,
            AttachMonitorFailureNotFound = 1713,
            ReplaceMonitorFailure = 1714,
            ReplaceMonitorFailureNotFound = 1715,
            RemoveMonitorFailure = 1716,
            RemoveMonitorFailureNotFound = 1717,

            GetUserFailure = 1800,
            GetUserFailureNotFound = 1801,
            SaveUserFailure = 1802,
            /// <summary>
            /// This is an alias of SaveUserFailure with the value 1802, and it behaves like
            /// ConfirmEmail1204.
            /// </summary>
            MarketingConsent1802 = SaveUserFailure,
            SaveUserFailureNotFound = 1803,
            SaveUserFailureExists = 1804,

            GetDogBreedsFailure = 1900,
            GetDogBreedsFailureNotFound = 1901,
            DogBreedLoadFailure = 1902,
            DogBreedCannotBeNull = 1903,
            DogBreedInitialLoadFailure = 1904,

            MonitorPairDogNull = 2001,
            MonitorPairDogBreedNull = 2002,

            GetActivityBlocksFailure = 2104,
            GetActivityBlocksFailureNotFound = 2105,
            GetActivityDaysFailure = 2106,
            GetActivityDaysFailureNotFound = 2107,
            GetActivityMonthsFailure = 2108,
            GetActivityMonthsFailureNotFound = 2109,
            InsertOrUpdateActivityDaysFailure = 2110,
            InsertOrUpdateActivityMonthsFailure = 2111,

            GetDogPhotoFailure = 2201,
            GetDogPhotoNotFound = 2202,
            UploadDogPhotoFailure = 2203,
            UploadDogPhotoNotFound = 2204,
            GetDogPhotoNoContent = 2205,

            EditDogFromHistoryFailure = 2301,

            SaveEventFailure = 2400,
            GetDogCoOwnersFailure = 2401,
            GetDogCoOwnersNotFound = 2402,
            ShareDogOwnerFailure = 2403,
            ShareDogOwnerNotFound = 2404,
            GetStepBlocksFailure = 2405,
            GetStepBlocksFailureNotFound = 2406,

            IoTHubHostnameNull = 3002,

            CreateDogProfile = 4001,
            OfflineSaveDogProfile = 4002,
            UploadDogProfilePhoto = 4003,
            /// <summary>
            /// DetachMonitorFailure takes 4004 in the 40xx group, and the next value in the enum is
            /// 5000.
            /// </summary>
            DetachMonitorFailure = 4004,

            // 50xx: start-up, configuration, database and app state.
            UnknownError = 5000,
            DeveloperMistake = 5001,
            ApplicationConfigApiUrlRequired = 5002,
            DatabaseInitializeFail = 5003,
            InitialisingDatabaseTables = 5004,
            NullDbConnection = 5005,
            NullMonitorRepository = 5006,
            /// <summary>
            /// Resilience (5007) is a different value from ResiliencyCancelled (1002), so code that
            /// matches one does not match the other.
            /// </summary>
            Resilience = 5007,
            ResultObjectCantBeNull = 5008,
            GeneralDomainModelError = 5009,
            ViewModelCrashOccurred = 5010,
            InvalidState_DogNull = 5011,
            NotFoundDog = 5012,
            CouldNotSaveNewProfile = 5013,
            RemovingDog = 5014,
            UpdateBreeds = 5015,
            LifeMonitorFailedToDetachAlviVel = 5016,

            // 51xx: account creation, sign-in and password.
            AccountCreationFailure = 5100,
            LegacyAuthenticationFailed = 5101,
            UserApiReturnedErrorButErrorNotPresentInResponse = 5102,
            InvalidCredsSignInFailure = 5103,
            InvalidCredsUserNotFound = 5104,
            SignInFailureUnidentified = 5105,
            SignInFailureWithoutErrors = 5106,
            ResetPasswordException = 5107,
            ReturnedNoResetPasswordErrors = 5108,
            AuthValidationMalformedEmail = 5109,
            AuthValidationMalformedMagicCode = 5110,
            AuthValidationMalformedOAuthEmail = 5111,

            // 52xx: user API. The ...Success codes are the ones the API service passes for a
            // not-found answer; the ...Failure codes for any other failure.
            UserGetSuccess = 5200,
            /// <summary>
            /// In each API range, a Success code takes an even number and its Failure code takes
            /// the next odd number, here 5200 and 5201. The dog, monitor and settings ranges keep
            /// this pairing.
            /// </summary>
            UserGetFailure = 5201,
            UserUpdateSuccess = 5202,
            UserUpdateFailure = 5203,
            UserModelRequired = 5204,
            UserValidationMalformedEmail = 5205,
            UserRetrievalError = 5206,
            UserSaveError = 5207,
            UserTermsAndConditionsAgreementConflict = 5208,

            // 53xx: dog API.
            DogGetSuccess = 5300,
            DogGetFailure = 5301,
            DogsGetSuccess = 5302,
            DogsGetFailure = 5303,
            DogCreateSuccess = 5304,
            DogCreateFailure = 5305,
            DogDeleteSuccess = 5306,
            DogDeleteFailure = 5307,
            DogShareOwnerSuccess = 5308,
            /// <summary>
            /// Sharing with an e-mail address the server cannot find answers not found, which the
            /// API service reports with DogShareOwnerSuccess; this name is that same code.
            /// </summary>
            NotFound_APIFindDogBasedOnEmailFailure = DogShareOwnerSuccess,
            /// <summary>
            /// Because NotFound_APIFindDogBasedOnEmailFailure equals DogShareOwnerSuccess, a test
            /// for either name matches both. The even and odd pairing resumes here at 5309.
            /// </summary>
            DogShareOwnerFailure = 5309,
            DogGetOwnersSuccess = 5310,
            DogGetOwnersFailure = 5311,
            DogUploadPhotoSuccess = 5312,
            DogUploadPhotoFailure = 5313,
            DogBreedsGetSuccess = 5314,
            DogBreedsGetFailure = 5315,
            DogModelRequired = 5316,
            DogValidationMalformedOwnerEmail = 5317,
            DogValidationMalformedPhotoEmail = 5318,
            /// <summary>
            /// 5319 is a different value from DogShareOwnerFailure (5309), so code that matches one
            /// of them does not match the other.
            /// </summary>
            InvalidRequest_ShareDogFailed = 5319,

            // 54xx: monitor API.
            MonitorGetSuccess = 5400,
            MonitorGetFailure = 5401,
            MonitorCreateSuccess = 5402,
            MonitorCreateFailure = 5403,
            MonitorAttachSuccess = 5404,
            MonitorAttachFailure = 5405,
            MonitorReplaceSuccess = 5406,
            MonitorReplaceFailure = 5407,
            MonitorDetachSuccess = 5408,
            MonitorDetachFailure = 5409,
            MonitorUpdateSuccess = 5410,
            MonitorUpdateFailure = 5411,
            MonitorModelRequired = 5412,
            /// <summary>
            /// This is the last monitor code; no value from 5414 to 5499 is used.
            /// </summary>
            MonitorValidationMalformedIeeeAddress = 5413,

            // 55xx: settings and events.
            SettingsLoadSuccess = 5500,
            SettingsLoadFailure = 5501,
            /// <summary>
            /// EventCreateSuccess has no Failure partner in this enum, and 5503 is unused.
            /// </summary>
            EventCreateSuccess = 5502
        }
    }
}
