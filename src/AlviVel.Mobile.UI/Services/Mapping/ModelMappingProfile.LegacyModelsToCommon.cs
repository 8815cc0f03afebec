/*
 * Registers AutoMapper maps in both directions between the app's legacy models (Address, Dog,
 * User, Monitor, DogBreed) and the shared common types, which are the domain entities and the
 * "Basic" data-transfer objects. Domain entities are not mapped member by member. Their maps first
 * convert to the matching Basic type, then either build the entity with DomainConstructorFunctions
 * or map the Basic onward to the legacy model. Shared base fields (Id, creation and modification
 * times) are configured once on the BasicObject and AlviVelBaseModel maps, whose Include calls
 * pass them down to the derived maps. Many members are resolved through helper methods such as
 * CreateSettings or ForLegacyDogMembershipId.
 */
using System;
using System.Linq;
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Common.Mapping.Domain;
using AlviVel.Maybe;
using DogBreedBasic = AlviVel.Common.Basic.DogBreedBasic;
using DogBreedEntity = AlviVel.Common.Domain.DogBreed;
using DogEntity = AlviVel.Common.Domain.Dog;
using EntityAddress = AlviVel.Common.Domain.Address;
using Gender = AlviVel.Common.Enums.Gender;
using LegacyAddress = AlviVel.Mobile.Models.Address;
using WeightUnit = AlviVel.Common.UnitOfMeasure.WeightUnit;
using MembershipType = AlviVel.Common.Support.Life.MembershipType;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    public static partial class ModelMappingProfile
    {
        /// <summary>
        /// Only adds map definitions to the configuration and maps nothing itself, so it must run
        /// while the configuration is being built, before a mapper is created from it. Maps in this
        /// method call one another through rc.Mapper at map time, so these maps only work together
        /// when they are registered in the same configuration.
        /// </summary>
        public static void LegacyModelsToCommon(IMapperConfigurationExpression configuration)
        {
            // Each member is listed explicitly, but only the timestamps change name: CreatedAt
            // becomes Created and LastModified becomes Modified. Any address member added here
            // needs the mirror entry in the reverse map below, or it will not survive a round
            // trip.
            configuration.CreateMap<LegacyAddress, EntityAddress>()
                .ForMember(dest => dest.PostalCode, src => src.MapFrom(s => s.PostalCode))
                .ForMember(dest => dest.AddressLineOne, src => src.MapFrom(s => s.AddressLineOne))
                .ForMember(dest => dest.AddressLineTwo, src => src.MapFrom(s => s.AddressLineTwo))
                .ForMember(dest => dest.AddressLineThree, src => src.MapFrom(s => s.AddressLineThree))
                .ForMember(dest => dest.CountyOrState, src => src.MapFrom(s => s.CountyOrState))
                .ForMember(dest => dest.CountryAlpha2Code, src => src.MapFrom(s => s.CountryAlpha2Code))
                .ForMember(dest => dest.TownOrCity, src => src.MapFrom(s => s.TownOrCity))
                .ForMember(dest => dest.Created, src => src.MapFrom(s => s.CreatedAt))
                .ForMember(dest => dest.Modified, src => src.MapFrom(s => s.LastModified));
            
            // Mirror of the previous map, renaming Created back to CreatedAt and Modified back to
            // LastModified.
            configuration.CreateMap<EntityAddress, LegacyAddress>()
                .ForMember(dest => dest.PostalCode, src => src.MapFrom(s => s.PostalCode))
                .ForMember(dest => dest.AddressLineOne, src => src.MapFrom(s => s.AddressLineOne))
                .ForMember(dest => dest.AddressLineTwo, src => src.MapFrom(s => s.AddressLineTwo))
                .ForMember(dest => dest.AddressLineThree, src => src.MapFrom(s => s.AddressLineThree))
                .ForMember(dest => dest.CountyOrState, src => src.MapFrom(s => s.CountyOrState))
                .ForMember(dest => dest.CountryAlpha2Code, src => src.MapFrom(s => s.CountryAlpha2Code))
                .ForMember(dest => dest.TownOrCity, src => src.MapFrom(s => s.TownOrCity))
                .ForMember(dest => dest.CreatedAt, src => src.MapFrom(s => s.Created))
                .ForMember(dest => dest.LastModified, src => src.MapFrom(s => s.Modified));

            // Through Include, the four derived maps (Dog, Monitor, DogBreed, User) inherit these
            // member rules, so Id and timestamps need no repeating in them. LastModified and
            // ServerModified both take Modified.At, so a model freshly mapped from a Basic shows
            // equal local and server modification times. The *DateTime members are ignored and are
            // not filled by this map.
            configuration.CreateMap<BasicObject, AlviVelBaseModel>()
                .Include<DogBasic, Dog>()
                .Include<MonitorBasic, Monitor>()
                .Include<DogBreedBasic, DogBreed>()
                .Include<UserBasic, User>()
                .ForMember(d => d.CreatedAt, o => o.MapFrom(s => s.Created.At))
                .ForMember(d => d.CreatedAtDateTime, o => o.Ignore())
                .ForMember(d => d.LastModified, o => o.MapFrom(s => s.Modified.At))
                .ForMember(d => d.LastModifiedDateTime, o => o.Ignore())
                .ForMember(d => d.ServerModified, o => o.MapFrom(s => s.Modified.At))
                .ForMember(d => d.ServerModifiedDateTime, o => o.Ignore())
                .ForMember(d => d.Id, o => o.MapFrom(s => s.Id))
                ;

            // Created and Modified are rebuilt by CreateTimestamps from CreatedAt and
            // LastModified. ServerModified is not read here, so a value held only there is lost
            // when mapping back to a Basic.
            configuration.CreateMap<AlviVelBaseModel, BasicObject>()
                .Include<Dog, DogBasic>()
                .Include<Monitor, MonitorBasic>()
                .Include<DogBreed, DogBreedBasic>()
                .Include<User, UserBasic>()
                .ForMember(d => d.Created, o => o.MapFrom(s => CreateTimestamps(s.CreatedAt)))
                .ForMember(d => d.Modified, o => o.MapFrom(s => CreateTimestamps(s.LastModified)))
                .ForMember(d => d.Id, o => o.MapFrom(s => s.Id));

            // The instance comes from ThrowForUnsupportedDomainDogMap rather than from a
            // conversion of the entity. The MembershipType rule takes the Type of MembershipId
            // when one is present and falls back to MembershipType.None otherwise.
            configuration.CreateMap<DogEntity, Dog>()
                .ForMember(d => d.MembershipId, ForLegacyDogMembershipId())
                .ForMember(
                    d => d.MembershipType, 
                    o => o.MapFrom(s => s.MembershipId.HasValue ? s.MembershipId.Value.Type : MembershipType.None))
                .ConstructUsing((d, rc) => ThrowForUnsupportedDomainDogMap());

            // Goes through DogBasic, so DogBasic is the single place where legacy dog fields are
            // interpreted.
            configuration.CreateMap<Dog, DogEntity>()
                .ConstructUsing((d, rc) =>
                {
                    // Uses the Dog to DogBasic map below. That map includes the AfterMap that
                    // fills Monitor and the inherited Id and timestamp rules.
                    var dogBasic = rc.Mapper.Map<DogBasic>(d);
                    // ConstructUsing only supplies the instance. AutoMapper still applies this
                    // map's member configuration to the returned entity afterwards.
                    return DomainConstructorFunctions.Dog(dogBasic);
                });

            // A round trip through UserBasic keeps every field rule for the legacy user in the
            // UserBasic to User map.
            configuration.CreateMap<Common.Domain.User, User>().ConstructUsing((d, rc) =>
            {
                // The domain user is reduced to UserBasic first.
                var userBasic = rc.Mapper.Map<UserBasic>(d);
                // The UserBasic to User map then fills the legacy fields, including the base Id
                // and timestamps inherited via Include.
                return rc.Mapper.Map<User>(userBasic);
            });

            configuration.CreateMap<User, Common.Domain.User>().ConstructUsing((d, rc) =>
            {
                // The legacy user becomes UserBasic through the User to UserBasic map, which
                // builds contact details, settings, agreements and full name.
                var userBasic = rc.Mapper.Map<UserBasic>(d);
                // The entity is created from the UserBasic by its domain constructor function
                // instead of by member assignment.
                return DomainConstructorFunctions.User(userBasic);
            });

            // Connects the optional domain monitor to the nullable legacy one, with MonitorBasic
            // as the intermediate step.
            configuration.CreateMap<Maybe<Common.Domain.Monitor>, Monitor>()
                .ConstructUsing((m, rc) =>
                {
                    // An empty Maybe becomes a null legacy Monitor, so a dog with no monitor keeps
                    // a null reference rather than an empty object.
                    if (!m.HasValue) return null;
                    
                    // When a value is present, it is reduced to MonitorBasic before the legacy
                    // model is produced.
                    var monitorBasic = rc.Mapper.Map<MonitorBasic>(m.Value);
                    return rc.Mapper.Map<Monitor>(monitorBasic);
                });

            // Inverse of the map above: a null legacy monitor maps to an empty Maybe rather than
            // to a domain object.
            configuration.CreateMap<Monitor, Maybe<Common.Domain.Monitor>>()
                .ConstructUsing((m, rc) =>
                {
                    // This null check has to come before the inner Map call, which would otherwise
                    // receive a null source.
                    if (m == null) return Maybe<Common.Domain.Monitor>.Nothing;
                    
                    var monitorBasic = rc.Mapper.Map<MonitorBasic>(m);
                    // The constructed domain monitor is wrapped with ToMaybe to match the Maybe
                    // destination type.
                    return DomainConstructorFunctions.Monitor(monitorBasic).ToMaybe();
                });

            // Nested value objects are flattened to plain strings and times. For example,
            // MobileNumber takes the inner value when the Maybe holds one and null otherwise.
            // TermsAgreed is the constant true for every mapped UserBasic, whatever its agreements
            // hold.
            configuration
                .CreateMap<UserBasic, User>()
                .ForMember(d => d.Culture, o => o.MapFrom(s => s.Settings.Culture.Name))
                .ForMember(d => d.Email, o => o.MapFrom(s => s.ContactDetails.Email.Full))
                .ForMember(d => d.FirstName, o => o.MapFrom(s => s.FullName.First))
                .ForMember(d => d.LastName, o => o.MapFrom(s => s.FullName.Last))
                .ForMember(d => d.MarketingConsentedToAt, o => o.MapFrom(s => s.Agreements.MarketingConsentedTo.At))
                .ForMember(d => d.MarketingConsentedToAtDateTime, o => o.Ignore())
                .ForMember(d => d.MobileNumber, o => o.MapFrom(s => s.ContactDetails.MobileNumber.HasValue ? s.ContactDetails.MobileNumber.Value.Value : null))
                .ForMember(d => d.Address, ForBasicUsersAddress())
                .ForMember(d => d.PrivacyPolicyUnderstoodAt, o => o.MapFrom(s => s.Agreements.PrivacyPolicyUnderstood.At))
                .ForMember(d => d.PrivacyPolicyUnderstoodAtDateTime, o => o.Ignore())
                .ForMember(d => d.TermsOfUseAgreedToAt, o => o.MapFrom(s => s.Agreements.TermsOfUseAgreedTo.At))
                .ForMember(d => d.TermsOfUseAgreedToAtDateTime, o => o.Ignore())
                .ForMember(d => d.TermsAgreed, o => o.MapFrom(s => true));

            // The composite members (contact details, settings, agreements) are each built from
            // the whole legacy user by a helper. FullName goes through ForLegacyDogFullName.
            configuration
                .CreateMap<User, UserBasic>()
                .ForMember(d => d.ContactDetails, o => o.MapFrom(s => LegacyModelUserToContactDetails(s)))
                .ForMember(d => d.Settings, o => o.MapFrom(s => CreateUserSettings(s)))
                .ForMember(d => d.Agreements, o => o.MapFrom(s => CreateUserAgreements(s)))
                .ForMember(d => d.FullName, ForLegacyDogFullName());

            // Optional common values are flattened to sentinels. A missing number becomes 0 and a
            // missing date becomes Date.Undefined. Example: a DogBasic with no IdealWeight yields
            // IdealWeightKg 0, InitialWeightKg 0, ProportionalWeeklyChange 0 and
            // IdealWeightSetAtDate Date.Undefined. Weights are converted to kilograms with
            // In(WeightUnit.Kilogram) before storing, whatever unit the source uses. IsDirty is
            // always false on the result, and Monitor is unwrapped to a MonitorBasic or null
            // before the MonitorBasic to Monitor map applies.
            configuration.CreateMap<DogBasic, Dog>()
                .ForMember(d => d.DogBreed, o => o.MapFrom(s => s.Breed))
                .ForMember(d => d.BirthDateGuess, o => o.MapFrom(s => s.DateOfBirth.IsDayGuessed))
                .ForMember(d => d.BaselineWeightKg, o => o.MapFrom(s => s.BaselineWeight.HasValue ? s.BaselineWeight.Value.Weight.In(WeightUnit.Kilogram) : 0))
                .ForMember(d => d.BaselineWeightSetAtDate, o => o.MapFrom(s => s.BaselineWeight.HasValue ? s.BaselineWeight.Value.SetOn : Date.Undefined))
                .ForMember(d => d.IanaTimeZoneName, o => o.MapFrom(s => s.Settings.TimeZoneName.Value))
                .ForMember(d => d.BirthDate, o => o.MapFrom(s => s.DateOfBirth.Date))
                .ForMember(d => d.Monitor, o => o.MapFrom(s => s.Monitor.HasValue ? s.Monitor.Value : null))
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Name.Value))
                .ForMember(d => d.Neutered, o => o.MapFrom(s => s.IsNeutered))
                .ForMember(d => d.IsFemale, ForDogBasicToLegacyIsFemale())
                .ForMember(d => d.Weight, o => o.MapFrom(s => CreateLegacyWeight(s)))
                .ForMember(d => d.WeightUnit, o => o.MapFrom(s => s.Settings.WeightUnit.ConvertCommonWeightUnitToLegacy()))
                .ForMember(d => d.OverridenGoal, o => o.MapFrom(s => s.Settings.OverriddenActivityGoalInMinutes.HasValue ? s.Settings.OverriddenActivityGoalInMinutes.Value : 0))
                .ForMember(d => d.IdealWeightSetAtDate, o => o.MapFrom(s => s.IdealWeight.HasValue ? s.IdealWeight.Value.DateSet : Date.Undefined))
                .ForMember(d => d.IdealWeightKg, o => o.MapFrom(s => s.IdealWeight.HasValue ? s.IdealWeight.Value.Weight.In(WeightUnit.Kilogram) : 0))
                .ForMember(d => d.InitialWeightKg, o => o.MapFrom(s => s.IdealWeight.HasValue ? s.IdealWeight.Value.InitialWeight.In(WeightUnit.Kilogram) : 0))
                .ForMember(d => d.ProportionalWeeklyChange, o => o.MapFrom(s => s.IdealWeight.HasValue ? s.IdealWeight.Value.ProportionalWeeklyChange : 0))
                .ForMember(d => d.ProfilePhotoId, ForDogBasicToLegacyDogProfilePhotoId())
                .ForMember(d => d.IsDirty, o => o.MapFrom(s => false))
                .ForMember(d => d.MembershipId, o => o.MapFrom(s => s.MembershipId.HasValue ? (Guid?)s.MembershipId.Value : null))
                .ForMember(d => d.MembershipType, o => o.MapFrom(s => s.MembershipType))
                .ForMember(d => d.AddressId, o => o.MapFrom(s => s.AddressId.HasValue ? (Guid?)s.AddressId.Value : null))
                .ForMember(d => d.OverriddenStrideLengthM, o => o.MapFrom(s => s.Settings.OverriddenStrideLengthInMetres.HasValue ? s.Settings.OverriddenStrideLengthInMetres.Value : 0));

            // Rebuilds the common value objects from the legacy fields, mostly through helpers.
            // Gender has only two outcomes: IsFemale true gives Female, and false gives Male.
            // Weight is built from WeightUnit_Common together with the raw Weight number.
            // LastSettingsChange is always UtcTime.Undefined. In the AfterMap, a null legacy
            // Monitor yields an empty Maybe.
            configuration
                .CreateMap<Dog, DogBasic>()
                .ForMember(d => d.Name, ForLegacyToBasicDogName())
                .ForMember(d => d.BaselineWeight, o => o.MapFrom(s => CreateBaselineWeight(s.BaselineWeightSetAtDate, s.BaselineWeightKg)))
                .ForMember(d => d.DateOfBirth, ForLegacyToBasicDogDateOfBirth())
                .ForMember(d => d.Monitor, o => o.Ignore())
                .ForMember(d => d.Activity, o => o.MapFrom(s => CreateEmptyActivity(s)))
                .ForMember(d => d.Steps, ForLegacyToBasicDogSteps())
                .ForMember(d => d.IsNeutered, o => o.MapFrom(s => s.Neutered))
                .ForMember(d => d.Gender, o => o.MapFrom(s => s.IsFemale ? Gender.Female : Gender.Male))
                .ForMember(d => d.Weight, o => o.MapFrom(s => Weight.From(s.WeightUnit_Common,s.Weight)))
                .ForMember(d => d.Settings, o => o.MapFrom(s => CreateSettings(s)))
                .ForMember(d => d.IdealWeight, o => o.MapFrom(s => CreateIdealWeight(s)))
                .ForMember(d => d.Breed, o => o.MapFrom(s => s.DogBreed))
                .ForMember(d => d.ProfilePhotoId, ForLegacyToBasicDogProfilePhotoId())
                .ForMember(d => d.LastSettingsChange, o => o.MapFrom(s => Common.Time.UtcTime.Undefined))
                .ForMember(d => d.AddressId, ForLegacyToBasicDogAddressId())
                .ForMember(d => d.MembershipId, ForLegacyToBasicDogMembershipId())
                .ForMember(d => d.MembershipType, o => o.MapFrom(s => s.MembershipType))
                // Set after the map: a resolver with the mapper in hand reads DogBasic.Monitor first, which throws while unset.
                .AfterMap((s, d, rc) => d.Monitor = s.Monitor != null ? rc.Mapper.Map<MonitorBasic>(s.Monitor).ToMaybe() : Maybe<MonitorBasic>.Nothing);

            // Value objects are unwrapped to raw values, for example ConnectionKey.Value and
            // IeeeAddress.Address. Optional battery voltage and firmware or hardware versions
            // become null when empty. ConnectionKeyBytes is ignored here and is not set by this
            // map.
            configuration.CreateMap<MonitorBasic, Monitor>()
                .ForMember(d => d.ConnectionKey, o => o.MapFrom(s => s.ConnectionKey.Value))
                .ForMember(d => d.Epoch, o => o.MapFrom(s => s.Epoch))
                .ForMember(d => d.IeeeAddress, o => o.MapFrom(s => s.IeeeAddress.Address))
                .ForMember(d => d.IotHubSymmetricKey, o => o.MapFrom(s => s.IotHubSymmetricKey.Value))
                .ForMember(d => d.ConnectionKeyBytes, o => o.Ignore())
                .ForMember(d => d.ModelVersion, o => o.MapFrom(s => CreateLegacyModelVersion(s)))
                .ForMember(d => d.BatteryVoltage, o => o.MapFrom(s => s.BatteryVoltage.HasValue ? s.BatteryVoltage.Value : null))
                .ForMember(d => d.FirmwareVersion, o => o.MapFrom(s => s.Version.Firmware.HasValue ? s.Version.Firmware.Value : null))
                .ForMember(d => d.HardwareVersion, o => o.MapFrom(s => s.Version.Hardware.HasValue ? s.Version.Hardware.Value : null));

            // The IoT Hub symmetric key is wrapped with ConnectionKey.From, the same wrapper used
            // for key values elsewhere. The connection key, IEEE address and battery voltage go
            // through dedicated helpers, and Version is assembled from the whole legacy monitor.
            configuration.CreateMap<Monitor, MonitorBasic>()
                .ForMember(d => d.ConnectionKey, ForLegacyMonitorConnectionKeyToBasic())
                .ForMember(d => d.Epoch, o => o.MapFrom(s => s.Epoch))
                .ForMember(d => d.IeeeAddress, ForLegacyMonitorIeeeAddressToBasic())
                .ForMember(d => d.IotHubSymmetricKey, o => o.MapFrom(s => ConnectionKey.From(s.IotHubSymmetricKey)))
                .ForMember(d => d.Version, o => o.MapFrom(s => CreateMonitorVersion(s)))
                .ForMember(d => d.BatteryVoltage, ForLegacyMonitorBatteryVoltsToBasic());

            // Each range is split into a pair of plain numbers. For example, LifespanRangeInYears
            // with Minimum 10 and Maximum 14 gives MinimumLifespanYr 10 and MaximumLifespanYr 14.
            // Family is ignored and is not filled by this map.
            configuration.CreateMap<DogBreedBasic, DogBreed>()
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

            // The reverse direction: the Minimum and Maximum pairs for lifespan, height and weight
            // are rejoined into range values by helpers. The breed name is also rebuilt by a
            // helper rather than copied as a string.
            configuration.CreateMap<DogBreed, DogBreedBasic>()
                .ForMember(d => d.MonitorSettings, o => o.MapFrom(s => s.Settings))
                .ForMember(d => d.DailyExerciseGoalInMinutes, o => o.MapFrom(s => s.DailyExerciseMinutes))
                .ForMember(d => d.DefaultStrideLengthInMetres, o => o.MapFrom(s => s.DefaultStrideLengthM))
                .ForMember(d => d.LifespanRangeInYears, ForLegacyDogBreedToBasicDogBreedLifespanRange())
                .ForMember(d => d.HeightRangeInCm, ForLegacyDogBreedToBasicDogBreedHeightRange())
                .ForMember(d => d.WeightRangeInKg, ForLegacyDogBreedToBasicDogBreedWeightRange())
                .ForMember(d => d.Name, ForLegacyDogBreedToBasicDogBreedName());
        }
    }
}
