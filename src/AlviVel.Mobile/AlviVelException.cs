/*
 * Defines the exception the mobile app throws to report a failure with a fixed numeric code
 * alongside the message. Both constructors store an ExternalCode in the read-only Code property,
 * and one of them also wraps an inner exception. The nested enum gives every code an explicit
 * value and groups the codes into numeric ranges by area: startup and database, container and
 * configuration, missing or invalid input, accounts, settings, dogs, monitors, users, breeds,
 * activity data, photos and sharing.
 */
using System;

namespace AlviVel.Mobile
{
    /// <summary>
    /// Basic exception which contains a unique identifier
    /// </summary>
    public class AlviVelException : Exception
    {
        public AlviVelException(String message, ExternalCode code) 
            : base(message)
        {
            // The code is fixed at construction; with no setter, it cannot change after the
            // exception is thrown.
            Code = code;
        }

        public AlviVelException(string message, ExternalCode code, Exception innerException)
            : base(message, innerException)
        {
            // Works like the two-argument form, but keeps the original exception as
            // InnerException.
            Code = code;
        }

        public ExternalCode Code { get; }
        
        // Don't reuse exception codes between version
        // ie, if a code is being introduced with a PR, ensure that it is not present in other (previous) versions that are being developed in parallel or will be released after:
        // Reserving the right to be wrong about this - there is no explicit rule/conversation on this topic
        public enum ExternalCode
        {
            /// <summary>
            /// Because every value is explicit, the numbers stay the same if members are reordered
            /// or inserted.
            /// </summary>
            InitGeneralFailure = 1001,
            ResiliencyCancelled = 1002,
            InitDatabaseFailure = 1003,
            InitConfigFailure = 1004,
            DatabaseConnFailure = 1005,
            
            /// <summary>
            /// Repository codes come in pairs, a null repository and a constraint failure, except
            /// for step blocks, where the constraint code (1012) comes before the null code (1013).
            /// </summary>
            DatabaseActivityBlockRepoNull = 1006,
            DatabaseActivityBlockConstraint = 1007,

            DatabaseActivityDayRepoNull = 1008,
            DatabaseActivityDayConstraint = 1009,

            DatabaseActivityMonthRepoNull = 1010,
            DatabaseActivityMonthConstraint = 1011,

            DatabaseStepBlockConstraint = 1012,
            DatabaseStepBlockRepoNull = 1013,

            /// <summary>
            /// Values 1014 to 1028 are unused. The base application throws IoCContainerRequired
            /// when the container is missing.
            /// </summary>
            IoCContainerRequired = 1029,
            ConfigSettingNotNull = 1030,

            /// <summary>
            /// Codes 1097 to 1107 mark arguments that were null or failed validation.
            /// </summary>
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

            /// <summary>
            /// The 1200s cover account creation and password checks, and 1208 is set apart for an
            /// account that already exists.
            /// </summary>
            CreateAccountFailure = 1201,
            CreateAccountFailureNoErrors = 1202,
            CreateUserFailure = 1203,
            CreateAccountVerifyFailure = 1204,
            CreateAccountResendVerifyFailure = 1205,
            PasswordCheckFailure = 1206,
            PasswordCheckUserAccountFailure = 1207,

            CreateUserFailureExists = 1208,

            VerifyAccountAuthIdMismatch = 1250,

            /// <summary>
            /// Many groups below pair a general failure with a NotFound variant on consecutive
            /// numbers, for example 1400 and 1401.
            /// </summary>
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

            /// <summary>
            /// Monitor codes continue the dog range from 1708 instead of starting a new hundred.
            /// </summary>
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
            SaveUserFailureNotFound = 1803,
            SaveUserFailureExists = 1804,

            GetDogBreedsFailure = 1900,
            GetDogBreedsFailureNotFound = 1901,
            DogBreedLoadFailure = 1902,
            DogBreedCannotBeNull = 1903,
            DogBreedInitialLoadFailure = 1904,

            MonitorPairDogNull = 2001,
            MonitorPairDogBreedNull = 2002,

            /// <summary>
            /// The 2100s cover reading activity data; 2110 and 2111 cover writes.
            /// </summary>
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
            
            /// <summary>
            /// Sharing codes 2401 to 2404 and step block codes 2405 and 2406 share the 2400 range
            /// with SaveEventFailure, which is declared after them but has the lowest value, 2400.
            /// </summary>
            GetDogCoOwnersFailure = 2401,
            GetDogCoOwnersNotFound = 2402,

            ShareDogOwnerFailure = 2403,
            ShareDogOwnerNotFound = 2404,

            GetStepBlocksFailure = 2405,
            GetStepBlocksFailureNotFound = 2406,

            SaveEventFailure = 2400,

            /// <summary>
            /// Code 3002 concerns a missing hub hostname, and the 4000s hold dog profile codes.
            /// DetachMonitorFailure sits at 4004 even though the other monitor failures are in the
            /// 1700s.
            /// </summary>
            IoTHubHostnameNull = 3002,

            CreateDogProfile = 4001,
			OfflineSaveDogProfile = 4002,
			UploadDogProfilePhoto = 4003,

            DetachMonitorFailure = 4004
        }
    }
}
