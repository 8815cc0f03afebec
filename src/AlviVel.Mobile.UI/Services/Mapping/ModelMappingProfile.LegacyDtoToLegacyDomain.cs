/*
 * Registers AutoMapper maps in both directions between StepBlockDto and StepBlock, and supplies
 * helpers that build domain records such as settings, contact details, agreements, weights,
 * activity and monitor versions from the legacy mobile Dog, User and Monitor models. Two helpers
 * go the other way, from domain records back to legacy weight and model-version values. The
 * helpers that build records with Created or Modified values wrap them through CreateTimestamps,
 * so those timestamps carry the same application component. Optional values become Maybe.Nothing
 * when the legacy field is null, Undefined or zero. The helpers keep no shared state and read only
 * their argument.
 */
using System;
using System.Globalization;
using System.Linq;
using AutoMapper;
using AutoMapper.Configuration;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Timestamp;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Mobile.Models.Dog;
using User = AlviVel.Mobile.Models.User;
using Address = AlviVel.Common.Domain.Address;
using ActivityBlock = AlviVel.Common.Support.ActivityBlock;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
	public static partial class ModelMappingProfile
	{
		/// <summary>
		/// Maps the legacy dtos to the legacy domain models.
		/// </summary>
		public static void LegacyDtoToLegacyDomain(IMapperConfigurationExpression configuration)
		{
			// The DTO-to-domain direction hands the whole DTO to a StepBlock constructor instead
			// of letting AutoMapper match members.
			configuration.CreateMap<StepBlockDto, StepBlock>()
				.ConstructUsing(src => new StepBlock(src));

			// The reverse direction takes DogId from the nested Id, because StepBlock keeps it
			// inside its identifier.
			configuration.CreateMap<StepBlock, StepBlockDto>()
				.ForMember(dest => dest.DogId, src => src.MapFrom(source => source.Id.DogId))
				.ForMember(dest => dest.DataTime, src => src.MapFrom(source => source.DataTime))
				.ForMember(dest => dest.CreatedAt, src => src.MapFrom(source => source.CreatedAt));
		}

		/// <summary>
		/// Wraps a UtcTime with ApplicationComponent.Pandos as its source.
		/// </summary>
		private static ITraceableTimestamp CreateTimestamps(UtcTime utcTime) =>
			new TraceableTimestamp(ApplicationComponent.Pandos, utcTime);

		/// <summary>
		/// Yields Nothing unless the date is set and not Undefined and the weight is non-zero, so a
		/// call with 0 kg gives Nothing even with a valid date.
		/// </summary>
		private static Maybe<BaselineWeight> CreateBaselineWeight(Date set, double kg) =>
			set != null && set != Date.Undefined && kg != default
				? new BaselineWeight(Weight.From(WeightUnit.Kilogram, kg), set).ToMaybe()
				: Maybe<BaselineWeight>.Nothing;

		/// <summary>
		/// Returns a bare number in the dog's chosen unit: a dog set to pounds whose weight is 10
		/// kg yields about 22.05, while a kilogram setting yields 10.
		/// </summary>
		private static double CreateLegacyWeight(DogBasic dog) =>
			dog.Settings.WeightUnit.Equals(WeightUnit.Kilogram)
				? dog.Weight.In(WeightUnit.Kilogram)
				: dog.Weight.In(WeightUnit.Pound);

		/// <summary>
		/// The activity goal override is kept only when IsOverriden() is true, and a stride length
		/// of exactly 0 is read as no override.
		/// </summary>
		private static DogSettingsBasic CreateSettings(Dog dog) =>
			new DogSettingsBasic
			{
				WeightUnit = dog.WeightUnit_Common,
				Id = dog.Id,
				Modified = CreateTimestamps(dog.LastModified),
				Created = CreateTimestamps(dog.CreatedAt),
				TimeZoneName = new TimeZoneName(dog.IanaTimeZoneName),
				OverriddenActivityGoalInMinutes = dog.IsOverriden()
					? dog.OverridenGoal.ToMaybe()
					: Maybe<int>.Nothing,
				OverriddenStrideLengthInMetres = dog.OverriddenStrideLengthM != default(double)
					? dog.OverriddenStrideLengthM.ToMaybe()
					: Maybe<double>.Nothing
			};

		private static Maybe<AlviVel.Common.Support.IdealWeight> CreateIdealWeight(Dog dog)
		{
			var setAt = dog.IdealWeightSetAtDate;

			// Without a set date no ideal weight exists, whatever the stored weights hold.
			if (setAt == null || setAt == Date.Undefined) return Maybe<AlviVel.Common.Support.IdealWeight>.Nothing;

			var proportionalWeeklyChange = dog.ProportionalWeeklyChange;
			// The legacy ideal and initial weights are read as kilograms.
			var idealWeight = Weight.From(WeightUnit.Kilogram, dog.IdealWeightKg);
			var initialWeight = Weight.From(WeightUnit.Kilogram, dog.InitialWeightKg);
			return new AlviVel.Common.Support.IdealWeight(idealWeight, setAt, initialWeight,
				proportionalWeeklyChange).ToMaybe();
		}

		private static MonitorVersion CreateMonitorVersion(Monitor monitor)
		{
			if (monitor.ModelVersion.Equals(MonitorModelVersion.UNKNOWN))
				return MonitorVersion.Unknown;

			// Any model other than UNKNOWN and COLLAR_GEN1 becomes COLLAR_GEN2.
			var version = monitor.ModelVersion.Equals(MonitorModelVersion.COLLAR_GEN1)
				? new MonitorVersion(MonitorModelVersion.COLLAR_GEN1, monitor.FirmwareVersion.ToMaybe(), monitor.HardwareVersion.ToMaybe())
				: new MonitorVersion(MonitorModelVersion.COLLAR_GEN2, monitor.FirmwareVersion.ToMaybe(), monitor.HardwareVersion.ToMaybe());

			return version;
		}

		private static MonitorModelVersion CreateLegacyModelVersion(MonitorBasic basic)
		{
			if (basic.Version.Equals(MonitorVersion.Unknown))
				return MonitorModelVersion.UNKNOWN;

			// Mirrors CreateMonitorVersion, so every known model that is not COLLAR_GEN1 maps back
			// to COLLAR_GEN2.
			return basic.Version.Model.Equals(MonitorModelVersion.COLLAR_GEN1)
				? MonitorModelVersion.COLLAR_GEN1
				: MonitorModelVersion.COLLAR_GEN2;
		}

		/// <summary>
		/// Builds an activity record with no ActivityBlock, reusing the dog's Id and timestamps.
		/// </summary>
		private static ActivityBasic CreateEmptyActivity(Dog dog) =>
			new ActivityBasic
			{
				Id = dog.Id,
				Modified = CreateTimestamps(dog.LastModified),
				Created = CreateTimestamps(dog.CreatedAt),
				ActivityBlock = Maybe<ActivityBlock>.Nothing
			};

		/// <summary>
		/// A null legacy address gives Nothing, and inside an address a null CreatedAt or
		/// LastModified falls back to UtcTime.Undefined.
		/// </summary>
		public static ContactDetailsBasic LegacyModelUserToContactDetails(User user) =>
			new ContactDetailsBasic
			{
				Address = (user.Address != null)
							  ? new Address(user.Address.Id, user.Address.AddressLineOne, user.Address.AddressLineTwo,
								  user.Address.AddressLineThree, user.Address.TownOrCity, user.Address.CountyOrState,
								  user.Address.PostalCode, user.Address.CountryAlpha2Code,
								  CreateTimestamps(user.Address.CreatedAt != null ? user.Address.CreatedAt : UtcTime.Undefined),
								  CreateTimestamps(user.Address.LastModified != null ? user.Address.LastModified : UtcTime.Undefined)).ToMaybe()
							  : Maybe<Address>.Nothing,
				Email = new Email(user.Email),
				Id = user.Id,
				MobileNumber = (user.MobileNumber != null) ? PhoneNumber.TryParse(user.MobileNumber) : Maybe<PhoneNumber>.Nothing,
				Modified = CreateTimestamps(user.LastModified),
				Created = CreateTimestamps(user.CreatedAt)
			};

		/// <summary>
		/// Culture falls back when the legacy value is null or empty, while DoNotNudge, miles and
		/// kilograms are fixed and ignore the user's data.
		/// </summary>
		public static UserSettingsBasic CreateUserSettings(User user) =>
			new UserSettingsBasic
			{
				Culture = !string.IsNullOrEmpty(user.Culture)
							  ? new CultureInfo(user.Culture)
							  : UserSettings.FallbackCulture,
				DoNotNudge = false,
				Id = user.Id,
				PreferredDistanceUnit = DistanceUnit.Mile,
				PreferredWeightUnit = WeightUnit.Kilogram,
				Created = CreateTimestamps(user.CreatedAt),
				Modified = CreateTimestamps(user.LastModified)
			};

		/// <summary>
		/// Each consent is granted with its timestamp when that timestamp is present, and otherwise
		/// is an ungranted consent at UtcTime.Undefined.
		/// </summary>
		private static UserAgreementsBasic CreateUserAgreements(User user) =>
			new UserAgreementsBasic
			{
				Id = user.Id,
				LegacyTermsAgreed = user.TermsAgreed,
				MarketingConsentedTo = (user.MarketingConsentedToAt != null)
										   ? new Consent(user.MarketingConsentedToAt, true)
										   : new Consent(UtcTime.Undefined, false),
				PrivacyPolicyUnderstood = (user.PrivacyPolicyUnderstoodAt != null)
											  ? new Consent(user.PrivacyPolicyUnderstoodAt, true)
											  : new Consent(UtcTime.Undefined, false),
				TermsOfUseAgreedTo = (user.TermsOfUseAgreedToAt != null)
										 ? new Consent(user.TermsOfUseAgreedToAt, true)
										 : new Consent(UtcTime.Undefined, false),
				UserId = user.Id,
				Modified = CreateTimestamps(user.LastModified),
				Created = CreateTimestamps(user.CreatedAt)
			};

		/// <summary>
		/// Always throws InvalidOperationException and never returns a Dog, despite its return
		/// type.
		/// </summary>
		private static Dog ThrowForUnsupportedDomainDogMap()
		{
			throw new InvalidOperationException(
				$"Mapping from Common.Domain.Dog to Models.Dog should be done via the DomainMappingHelper");
		}
	}
}
