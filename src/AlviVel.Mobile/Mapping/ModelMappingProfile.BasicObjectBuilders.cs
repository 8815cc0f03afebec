/*
 * Static helpers convert between the legacy mobile models (Monitor, User, Dog) and the common
 * Basic objects, and from MonitorBasic back to the legacy model version. Each helper reads only
 * its argument and keeps no state. Most copy the model's Id and turn its CreatedAt and
 * LastModified values into Created and Modified through CreateTimestamps. Fields the legacy model
 * lacks get fixed defaults.
 */
using System;
using System.Globalization;
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain;
using AlviVel.Common.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Models;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Mapping
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    using User = AlviVel.Mobile.Models.User;
    using ActivityBlock = AlviVel.Common.Support.ActivityBlock;
    using Address = AlviVel.Common.Domain.Address;
    using MonitorModelVersion = AlviVel.Common.Shared.Enums.MonitorModelVersion;
    public static partial class ModelMappingProfile
    {
        /// <summary>
        /// UnknownModel gives MonitorVersion.Unknown and PP01 gives PP01; any other value becomes
        /// PP02. A null firmware string becomes "", and the third argument is always "".
        /// </summary>
        static MonitorVersion CreateMonitorVersion(Monitor monitor)
        {
            if (monitor.ModelVersion.Equals(ModelVersion.UnknownModel))
            {
                return MonitorVersion.Unknown;
            }

            if (monitor.ModelVersion.Equals(ModelVersion.PP01))
            {
                return new MonitorVersion(MonitorModelVersion.PP01, monitor.FirmwareVersionString ?? "", "");
            }

            return new MonitorVersion(MonitorModelVersion.PP02, monitor.FirmwareVersionString ?? "", "");
        }

        /// <summary>
        /// Reverses CreateMonitorVersion: Unknown gives UnknownModel, a PP01 model gives PP01, and
        /// anything else gives PP02. The firmware string is not carried back.
        /// </summary>
        static Models.ModelVersion CreateLegacyModelVersion(MonitorBasic basic)
        {
            if (basic.Version.Equals(MonitorVersion.Unknown))
            {
                return ModelVersion.UnknownModel;
            }

            if (basic.Version.Model.Equals(MonitorModelVersion.PP01))
            {
                return ModelVersion.PP01;
            }

            return ModelVersion.PP02;
        }

        /// <summary>
        /// The result shares the dog's Id and timestamps but holds no activity block.
        /// </summary>
        private static ActivityBasic CreateEmptyActivity(Models.Dog dog)
        {
            return new ActivityBasic
            {
                Id = dog.Id,
                Modified = CreateTimestamps(dog.LastModified),
                Created = CreateTimestamps(dog.CreatedAt),
                ActivityBlock = Maybe<ActivityBlock>.Nothing,
            };
        }

        /// <summary>
        /// An Address is built only when PostalCode is non-null, with every other address field
        /// null. Its Id falls back to Guid.Empty if user.Address is null. A non-null mobile number
        /// goes through PhoneNumber.TryParse, and a null one becomes Nothing.
        /// </summary>
        public static ContactDetailsBasic LegacyModelUserToContactDetails(User user)
        {
            return new ContactDetailsBasic
            {
                Address = user.PostalCode != null? new Address(user.Address?.Id ?? Guid.Empty, null, null, null, null, null, user.PostalCode, null, CreateTimestamps(user.CreatedAt), CreateTimestamps(user.LastModified)).ToMaybe() : Maybe<Address>.Nothing,
                Id = user.Id,
                Email = new Email(user.Email),
                MobileNumber = user.MobileNumber != null ? PhoneNumber.TryParse(user.MobileNumber) : Maybe<PhoneNumber>.Nothing,
                Modified = CreateTimestamps(user.LastModified),
                Created = CreateTimestamps(user.CreatedAt)
            };
        }

        /// <summary>
        /// A null or empty Culture uses UserSettings.FallbackCulture. Otherwise the name goes to
        /// the CultureInfo constructor, which throws on a name it does not recognise. Units are
        /// always miles and kilograms, and DoNotNudge is always false, whatever the user holds.
        /// </summary>
        public static UserSettingsBasic CreateUserSettings(User user)
        {
            return new UserSettingsBasic
            {
                Culture = string.IsNullOrEmpty(user.Culture) ? UserSettings.FallbackCulture : new CultureInfo(user.Culture),
                DoNotNudge = false,
                Id = user.Id,
                PreferredDistanceUnit = DistanceUnit.Mile,
                PreferredWeightUnit = WeightUnit.Kilogram,
                Created = CreateTimestamps(user.CreatedAt),
                Modified = CreateTimestamps(user.LastModified)
            };
        }

        /// <summary>
        /// Each consent follows the same rule: a non-null timestamp gives a granted Consent at that
        /// time, and a null one gives an ungranted Consent at UtcTime.Undefined. Id and UserId both
        /// take user.Id.
        /// </summary>
        static UserAgreementsBasic CreateUserAgreements(User user)
        {
            return new UserAgreementsBasic
            {
                Id = user.Id,
                LegacyTermsAgreed = user.TermsAgreed,
                MarketingConsentedTo = user.MarketingConsentedToAt != null ? new Consent(user.MarketingConsentedToAt, true) : new Consent(UtcTime.Undefined, false),
                PrivacyPolicyUnderstood = user.PrivacyPolicyUnderstoodAt != null ? new Consent(user.PrivacyPolicyUnderstoodAt, true) : new Consent(UtcTime.Undefined, false),
                TermsOfUseAgreedTo = user.TermsOfUseAgreedToAt != null ? new Consent(user.TermsOfUseAgreedToAt, true) : new Consent(UtcTime.Undefined, false),
                UserId = user.Id,
                Modified = CreateTimestamps(user.LastModified),
                Created = CreateTimestamps(user.CreatedAt),
            };
        }

        /// <summary>
        /// Never returns, because every call throws InvalidOperationException. The Models.Dog
        /// return type only lets it stand where a Dog result is expected.
        /// </summary>
        static Models.Dog ThrowForUnsupportedDomainDogMap()
        {
            throw new InvalidOperationException("Mapping from Common.Domain.Dog to Models.Dog should be done via the DomainMappingHelper");
        }
    }
}
