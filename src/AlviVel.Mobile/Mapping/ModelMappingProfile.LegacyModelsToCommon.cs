/*
 * Registers two-way AutoMapper maps between the app's stored models (Dog, Monitor, DogBreed, User
 * and their shared base) and the common Basic objects, plus maps to and from the domain Dog, User
 * and Monitor. Every registered conversion between stored and domain types goes through the Basic
 * type: it maps to the Basic object first and then either maps onward or hands it to
 * DomainConstructorFunctions. The builder helpers and the OrThrow extensions fill Basic members
 * that have no matching stored field, and they throw on empty names or malformed monitor keys and
 * addresses. The nested rc.Mapper calls are resolved only when a mapping runs, so the Basic maps
 * they rely on must sit in the same configuration before the mapper is built.
 */
using System;

using AutoMapper;

using Domain = AlviVel.Common.Domain;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Enums;
using AlviVel.Common.Mapping.Domain;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;

namespace AlviVel.Mobile.Mapping
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    public static partial class ModelMappingProfile
    {
        /// <summary>
        /// Adds every map to the given configuration and returns nothing; the maps only take effect
        /// once a mapper is built from that configuration, and the inner ConstructUsing lambdas
        /// reach the other maps through the resolution context's mapper.
        /// </summary>
        public static void LegacyModelsToCommon(IMapperConfigurationExpression configuration)
        {
            // Base fields shared by dogs, monitors, breeds and users are mapped once here, and the
            // Include calls make each derived map inherit them.
            configuration.CreateMap<AlviVel.Common.Basic.BasicObject, AlviVelBaseModel>()
                .Include<AlviVel.Common.Basic.DogBasic, Dog>()
                .Include<AlviVel.Common.Basic.MonitorBasic, Monitor>()
                .Include<AlviVel.Common.Basic.DogBreedBasic, DogBreed>()
                .Include<AlviVel.Common.Basic.UserBasic, User>()
                .ForMember(d => d.CreatedAt, o => o.MapFrom(s => s.Created.At))
                .ForMember(d => d.CreatedAtDateTime, o => o.Ignore())
                .ForMember(d => d.LastModified, o => o.MapFrom(s => s.Modified.At))
                .ForMember(d => d.LastModifiedDateTime, o => o.Ignore())
                .ForMember(d => d.ServerModified, o => o.MapFrom(s => s.Modified.At))
                .ForMember(d => d.ServerModifiedDateTime, o => o.Ignore())
                .ForMember(d => d.Id, o => o.MapFrom(s => s.Id));

            // Going back, both timestamps are rebuilt from the stored values; the server modified
            // time is not read.
            configuration.CreateMap<AlviVelBaseModel, AlviVel.Common.Basic.BasicObject>()
                .Include<Dog, AlviVel.Common.Basic.DogBasic>()
                .Include<Monitor, AlviVel.Common.Basic.MonitorBasic>()
                .Include<DogBreed, AlviVel.Common.Basic.DogBreedBasic>()
                .Include<User, AlviVel.Common.Basic.UserBasic>()
                .ForMember(d => d.Created, o => o.MapFrom(s => CreateTimestamps(s.CreatedAt)))
                .ForMember(d => d.Modified, o => o.MapFrom(s => CreateTimestamps(s.LastModified)))
                .ForMember(d => d.Id, o => o.MapFrom(s => s.Id));

            // Mapping a domain dog straight to a stored dog is refused at construction, so callers
            // must go through the basic dog map instead.
            configuration.CreateMap<Domain.Dog, Dog>()
                .ConstructUsing((d, rc) => ThrowForUnsupportedDomainDogMap());

            // Stored dog to domain dog runs the Dog to DogBasic map below first, so an empty dog
            // name throws here too, and the domain constructor then receives a DogBasic whose
            // activity is empty and whose badges and steps are new objects.
            configuration.CreateMap<Dog, Domain.Dog>()
                .ConstructUsing((d, rc) => DomainConstructorFunctions.Dog(rc.Mapper.Map<AlviVel.Common.Basic.DogBasic>(d)));

            // A domain user is reached by flattening it to the basic user and mapping that, so
            // every field rule of the basic-to-user map below applies here too.
            configuration.CreateMap<Domain.User, User>()
                .ConstructUsing((d, rc) =>
                {
                    // This step needs a map from the domain user to UserBasic in the same
                    // configuration, because the lambda asks the mapper for it by type.
                    var userBasic = rc.Mapper.Map<AlviVel.Common.Basic.UserBasic>(d);

                    // Because the second step uses the UserBasic to User map, the resulting user
                    // always has TermsAgreed set to true and takes culture, email, names and
                    // consent times from the nested Basic objects.
                    return rc.Mapper.Map<User>(userBasic);
                });

            // Going this way, CreateUserSettings fixes DoNotNudge to false and the preferred units
            // to Mile and Kilogram, so those settings are not carried over from the stored user.
            configuration.CreateMap<User, Domain.User>()
                .ConstructUsing((d, rc) => DomainConstructorFunctions.User(rc.Mapper.Map<AlviVel.Common.Basic.UserBasic>(d)));

            // An empty Maybe yields a null monitor, so a stored dog without a monitor carries null
            // rather than an empty object.
            configuration.CreateMap<Maybe<Domain.Monitor>, Monitor>()
                .ConstructUsing((m, rc) =>
                {
                    // HasValue is checked first because Value is only read for a present monitor.
                    if (!m.HasValue)
                    {
                        return null;
                    }

                    // A present domain monitor is flattened to MonitorBasic first, so the
                    // MonitorBasic to Monitor rules below decide the stored firmware string and
                    // model version.
                    var monitorBasic = rc.Mapper.Map<AlviVel.Common.Basic.MonitorBasic>(m.Value);

                    return rc.Mapper.Map<Monitor>(monitorBasic);
                });

            // The reverse of the map above: a null monitor becomes Nothing and a present one is
            // built through the domain constructor.
            configuration.CreateMap<Monitor, Maybe<Domain.Monitor>>()
                .ConstructUsing((m, rc) => m != null ? DomainConstructorFunctions.Monitor(rc.Mapper.Map<AlviVel.Common.Basic.MonitorBasic>(m)).ToMaybe() : Maybe<Domain.Monitor>.Nothing);

            // Optional contact values are unwrapped by hand: a missing mobile number or address
            // yields null for MobileNumber or PostalCode, and the mobile number's inner Value is
            // its text. The DateTime companion members are left unmapped, and TermsAgreed is true
            // whatever the Basic agreements hold.
            configuration.CreateMap<AlviVel.Common.Basic.UserBasic, User>()
                .ForMember(d => d.Culture, o => o.MapFrom(s => s.Settings.Culture.Name))
                .ForMember(d => d.Email, o => o.MapFrom(s => s.ContactDetails.Email.Full))
                .ForMember(d => d.FirstName, o => o.MapFrom(s => s.FullName.First))
                .ForMember(d => d.LastName, o => o.MapFrom(s => s.FullName.Last))
                .ForMember(d => d.MarketingConsentedToAt, o => o.MapFrom(s => s.Agreements.MarketingConsentedTo.At))
                .ForMember(d => d.MarketingConsentedToAtDateTime, o => o.Ignore())
                .ForMember(d => d.MobileNumber, o => o.MapFrom(s => s.ContactDetails.MobileNumber.HasValue ? s.ContactDetails.MobileNumber.Value.Value : null))
                .ForMember(d => d.PostalCode, o => o.MapFrom(s => s.ContactDetails.Address.HasValue ? s.ContactDetails.Address.Value.PostalCode : null))
                .ForMember(d => d.PrivacyPolicyUnderstoodAt, o => o.MapFrom(s => s.Agreements.PrivacyPolicyUnderstood.At))
                .ForMember(d => d.PrivacyPolicyUnderstoodAtDateTime, o => o.Ignore())
                .ForMember(d => d.TermsOfUseAgreedToAt, o => o.MapFrom(s => s.Agreements.TermsOfUseAgreedTo.At))
                .ForMember(d => d.TermsOfUseAgreedToAtDateTime, o => o.Ignore())
                .ForMember(d => d.TermsAgreed, o => o.MapFrom(s => true));

            // The full name is built from the first and last names, as the map above reads them
            // back; a missing first or last name throws instead of producing a user.
            configuration.CreateMap<User, AlviVel.Common.Basic.UserBasic>()
                .ForMember(d => d.ContactDetails, o => o.MapFrom(s => LegacyModelUserToContactDetails(s)))
                .ForMember(d => d.Settings, o => o.MapFrom(s => CreateUserSettings(s)))
                .ForMember(d => d.Agreements, o => o.MapFrom(s => CreateUserAgreements(s)))
                .ForMember(d => d.FullName, o => o.MapFrom(s => new Names(s.FirstName, s.LastName)));

            // Each optional weight, goal or id falls back to a fixed default when absent: zero
            // kilograms for the baseline, ideal and initial weights, zero for the weekly change
            // and overridden goal, and null for dates and ids. For example, a dog without an ideal
            // weight gets IdealWeightKg, InitialWeightKg and ProportionalWeeklyChange all set to
            // 0. Weights are converted to kilograms with In(WeightUnit.Kilogram), and IsDirty is
            // always set to false. Only Gender.Female sets IsFemale, and the reverse map turns
            // false into Male, so any other gender value comes back as Male.
            configuration.CreateMap<AlviVel.Common.Basic.DogBasic, Dog>()
                .ForMember(d => d.DogBreed, o => o.MapFrom(d => d.Breed))
                .ForMember(d => d.BirthDateGuess, o => o.MapFrom(s => s.DateOfBirth.IsDayGuessed))
                .ForMember(d => d.BaselineWeightKg, o => o.MapFrom(s => s.BaselineWeight.HasValue ? s.BaselineWeight.Value.Weight.In(WeightUnit.Kilogram) : 0d))
                .ForMember(d => d.BaselineWeightSetAtDate, o => o.MapFrom(s => s.BaselineWeight.HasValue ? s.BaselineWeight.Value.SetOn : null))
                .ForMember(d => d.IanaTimeZoneName, o => o.MapFrom(s => s.Settings.TimeZoneName.Value))
                .ForMember(d => d.BirthDate, o => o.MapFrom(s => s.DateOfBirth.Date))
                .ForMember(d => d.Monitor, o => o.MapFrom(s => s.Monitor.HasValue ? s.Monitor.Value : null))
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Name.Value))
                .ForMember(d => d.Neutered, o => o.MapFrom(s => s.IsNeutered))
                .ForMember(d => d.IsFemale, o => o.MapFrom(s => s.Gender == Gender.Female))
                .ForMember(d => d.Weight, o => o.MapFrom(s => CreateLegacyWeight(s)))
                .ForMember(d => d.OverridenGoal, o => o.MapFrom(s => s.Settings.OverriddenActivityGoalInMinutes.HasValue ? s.Settings.OverriddenActivityGoalInMinutes.Value : 0))
                .ForMember(d => d.IdealWeightSetAtDate, o => o.MapFrom(s => s.IdealWeight.HasValue ? s.IdealWeight.Value.DateSet : null))
                .ForMember(d => d.IdealWeightKg, o => o.MapFrom(s => s.IdealWeight.HasValue ? s.IdealWeight.Value.Weight.In(WeightUnit.Kilogram) : 0d))
                .ForMember(d => d.InitialWeightKg, o => o.MapFrom(s => s.IdealWeight.HasValue ? s.IdealWeight.Value.InitialWeight.In(WeightUnit.Kilogram) : 0d))
                .ForMember(d => d.ProportionalWeeklyChange, o => o.MapFrom(s => s.IdealWeight.HasValue ? s.IdealWeight.Value.ProportionalWeeklyChange : 0d))
                .ForMember(d => d.ProfilePhotoId, o => o.MapFrom(s => s.ProfilePhotoId.HasValue ? s.ProfilePhotoId.Value : (Guid?)null))
                .ForMember(d => d.IsDirty, o => o.MapFrom(s => false))
                .ForMember(d => d.MembershipId, o => o.MapFrom(s => s.MembershipId.HasValue ? s.MembershipId.Value : (Guid?)null));

            // An empty or missing dog name throws during mapping rather than producing a dog
            // without a name.
            configuration.CreateMap<Dog, AlviVel.Common.Basic.DogBasic>()
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Name.ToNonEmptyStringOrThrow()))
                .ForMember(d => d.BaselineWeight, o => o.MapFrom(s => CreateBaselineWeight(s.BaselineWeightSetAtDate, s.BaselineWeightKg)))
                .ForMember(d => d.DateOfBirth, o => o.MapFrom(s => s.BirthDate.ToDateOfBirth(s.BirthDateGuess)))
                .ForMember(d => d.Monitor, o => o.MapFrom(s => s.Monitor.ToMaybe()))
                .ForMember(d => d.AwardedBadges, o => o.MapFrom(s => new BadgeSeries()))
                .ForMember(d => d.Activity, o => o.MapFrom(s => CreateEmptyActivity(s)))
                .ForMember(d => d.Steps, o => o.MapFrom(s => new AlviVel.Common.Basic.StepsBasic()))
                .ForMember(d => d.IsNeutered, o => o.MapFrom(s => s.Neutered))
                .ForMember(d => d.Gender, o => o.MapFrom(s => s.IsFemale ? Gender.Female : Gender.Male))
                .ForMember(d => d.Weight, o => o.MapFrom(s => CreateWeight(s.WeightUnit_Common, s.Weight)))
                .ForMember(d => d.Settings, o => o.MapFrom(s => CreateSettings(s)))
                .ForMember(d => d.IdealWeight, o => o.MapFrom(s => CreateIdealWeight(s)))
                .ForMember(d => d.Breed, o => o.MapFrom(s => s.DogBreed))
                .ForMember(d => d.ProfilePhotoId, o => o.MapFrom(s => s.ProfilePhotoId.ToMaybe()))
                .ForMember(d => d.LastSettingsChange, o => o.MapFrom(s => UtcTime.Undefined))
                .ForMember(d => d.MembershipId, o => o.MapFrom(s => s.MembershipId.ToMaybe()));

            // A monitor without firmware gets an empty firmware string, and the model version goes
            // through CreateLegacyModelVersion, so any model other than Unknown or PP01 is stored
            // as PP02. ConnectionKeyBytes is not mapped.
            configuration.CreateMap<AlviVel.Common.Basic.MonitorBasic, Monitor>()
                .ForMember(d => d.ConnectionKey, o => o.MapFrom(s => s.ConnectionKey.Value))
                .ForMember(d => d.Epoch, o => o.MapFrom(s => s.Epoch))
                .ForMember(d => d.IeeeAddress, o => o.MapFrom(s => s.IeeeAddress.Address))
                .ForMember(d => d.IotHubSymmetricKey, o => o.MapFrom(s => s.IotHubSymmetricKey.Value))
                .ForMember(d => d.ConnectionKeyBytes, o => o.Ignore())
                .ForMember(d => d.ModelVersion, o => o.MapFrom(s => CreateLegacyModelVersion(s)))
                .ForMember(d => d.FirmwareVersionString, o => o.MapFrom(s => s.Version.Firmware.HasValue ? s.Version.Firmware.Value : string.Empty));

            // Malformed connection keys or IEEE addresses throw while mapping, so a bad stored
            // monitor cannot be sent on.
            configuration.CreateMap<Monitor, AlviVel.Common.Basic.MonitorBasic>()
                .ForMember(d => d.ConnectionKey, o => o.MapFrom(s => s.ConnectionKey.ToConnectionKeyOrThrow()))
                .ForMember(d => d.Epoch, o => o.MapFrom(s => s.Epoch))
                .ForMember(d => d.IeeeAddress, o => o.MapFrom(s => s.IeeeAddress.ToIeeeAddressOrThrow()))
                .ForMember(d => d.IotHubSymmetricKey, o => o.MapFrom(s => ConnectionKey.From(s.IotHubSymmetricKey)))
                .ForMember(d => d.Version, o => o.MapFrom(s => CreateMonitorVersion(s)));

            // Each range is split into its own minimum and maximum fields, for example a 20 to 30
            // kg weight range becomes MinimumWeightKg 20 and MaximumWeightKg 30. Family is not
            // mapped, and the monitor settings are copied under the name Settings.
            configuration.CreateMap<AlviVel.Common.Basic.DogBreedBasic, DogBreed>()
                .ForMember(d => d.Settings, o => o.MapFrom(s => s.MonitorSettings))
                .ForMember(d => d.DailyExerciseMinutes, o => o.MapFrom(s => s.DailyExerciseGoalInMinutes))
                .ForMember(d => d.DefaultStrideLengthM, o => o.MapFrom(s => s.DefaultStrideLengthInMetres))
                .ForMember(d => d.MaximumLifespanYr, o => o.MapFrom(s => s.LifespanRangeInYears.Maximum))
                .ForMember(d => d.MinimumLifespanYr, o => o.MapFrom(s => s.LifespanRangeInYears.Minimum))
                .ForMember(d => d.MaximumSizeCm, o => o.MapFrom(s => s.HeightRangeInCm.Maximum))
                .ForMember(d => d.MinimumSizeCm, o => o.MapFrom(s => s.HeightRangeInCm.Minimum))
                .ForMember(d => d.MaximumWeightKg, o => o.MapFrom(s => s.WeightRangeInKg.Maximum))
                .ForMember(d => d.MinimumWeightKg, o => o.MapFrom(s => s.WeightRangeInKg.Minimum))
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Name.Value))
                .ForMember(d => d.Family, o => o.Ignore());

            // The min and max pairs are rebuilt into Range<int> with the minimum first, so the
            // breed ranges read back as they were split above, and an empty breed name throws.
            configuration.CreateMap<DogBreed, AlviVel.Common.Basic.DogBreedBasic>()
                .ForMember(d => d.MonitorSettings, o => o.MapFrom(s => s.Settings))
                .ForMember(d => d.DailyExerciseGoalInMinutes, o => o.MapFrom(s => s.DailyExerciseMinutes))
                .ForMember(d => d.DefaultStrideLengthInMetres, o => o.MapFrom(s => s.DefaultStrideLengthM))
                .ForMember(d => d.LifespanRangeInYears, o => o.MapFrom(s => new Range<int>(s.MinimumLifespanYr, s.MaximumLifespanYr)))
                .ForMember(d => d.HeightRangeInCm, o => o.MapFrom(s => new Range<int>(s.MinimumSizeCm, s.MaximumSizeCm)))
                .ForMember(d => d.WeightRangeInKg, o => o.MapFrom(s => new Range<int>(s.MinimumWeightKg, s.MaximumWeightKg)))
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Name.ToNonEmptyStringOrThrow()));
        }
    }
}
