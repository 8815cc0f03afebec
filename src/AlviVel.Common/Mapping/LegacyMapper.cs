using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Enums;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Common.Timezone;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using Address = AlviVel.Common.Domain.Address;

namespace AlviVel.Common.Mapping
{
    /// <summary>
    /// Holds no per-call state besides the clock, so one instance can serve any number of mapping
    /// calls in either direction.
    /// </summary>
    public class LegacyMapper
    {
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// The value returned by NullGuard is what gets stored, so the guard runs before the field
        /// is set.
        /// </summary>
        public LegacyMapper(ITimeNow timeNow) => _timeNow = timeNow.NullGuard(nameof(timeNow));

        /// <summary>
        /// The dog's own created and modified times come from the legacy record, but its settings,
        /// activity and steps are stamped with the current time, so only those parts change between
        /// two mappings of the same record.
        /// </summary>
        public Dog ToDomainDog(Legacy.DTO.Dog legacyDog)
        {
            // The guard runs first because every later step dereferences legacyDog.
            legacyDog.NullGuard();
            
            DogBreed breed = ToDomainBreed(legacyDog.Breed!);
            // Any legacy unit other than Kilogram is read as pounds, so the stored number is kept
            // in the unit it was entered in rather than converted.
            var weight = legacyDog.WeightUnit.Equals(Legacy.Enums.WeightUnit.Kilogram) 
                ? Weight.From(WeightUnit.Kilogram, legacyDog.Weight) 
                : Weight.From(WeightUnit.Pound, legacyDog.Weight);
            
            // An ideal weight is only mapped when its set date is present and defined and none of
            // the ideal, initial or weekly-change values is zero; ToLegacyDog writes exactly these
            // zero and undefined values when no ideal weight exists, so the pair round-trips.
            Maybe<IdealWeight> idealWeight = legacyDog.IdealWeightSetAtDate == null || legacyDog.IdealWeightSetAtDate.IsUndefined || legacyDog.IdealWeightKg == 0 || legacyDog.InitialWeightKg == 0 || legacyDog.ProportionalWeeklyChange == 0
                ? Maybe<IdealWeight>.Nothing
                : new IdealWeight(Weight.From(WeightUnit.Kilogram, legacyDog.IdealWeightKg),
                    legacyDog.IdealWeightSetAtDate,
                    Weight.From(WeightUnit.Kilogram, legacyDog.InitialWeightKg),
                    legacyDog.ProportionalWeeklyChange).ToMaybe();
            
            // The presence check and the constructor both read BaselineWeightSetAtDate; a baseline
            // weight is only mapped when the baseline-weight date
            // is defined and BaselineWeightKg is non-zero.
            Maybe<BaselineWeight> baselineWeight = legacyDog.BaselineWeightSetAtDate == null || legacyDog.BaselineWeightSetAtDate.IsUndefined || legacyDog.BaselineWeightKg == 0 
                ? Maybe<BaselineWeight>.Nothing 
                : new BaselineWeight(Weight.From(WeightUnit.Kilogram, legacyDog.BaselineWeightKg), 
                    legacyDog.BaselineWeightSetAtDate).ToMaybe();
            
            // One timestamp taken from the clock is shared by the settings, activity and steps
            // created here, so all three carry the same created and modified instant for a single
            // mapping call.
            var timestamp = MakeAppTraceableTimestamp(_timeNow.UtcNow);
            
            // Only a membership type above NotAMember that also carries a non-null id becomes a
            // membership; either condition failing yields Nothing, so a typed membership without
            // an id is dropped rather than failing on the Guid cast.
            Maybe<DogMembershipId> membership = legacyDog.MembershipType > Legacy.Enums.MembershipType.None && legacyDog.MembershipId != null
                ? new DogMembershipId(((Guid) legacyDog.MembershipId), (Support.Life.MembershipType) legacyDog.MembershipType).ToMaybe()
                : Maybe<DogMembershipId>.Nothing;

            // Activity and Steps get a fresh Guid on every call, so mapping one legacy dog twice
            // yields different ids for them, while the settings reuse the dog's id. Gender is
            // binary here: IsFemale false always maps to Male.
            return new Common.Domain.Dog(
                id: legacyDog.Id,
                created: MakeAppTraceableTimestamp(legacyDog.CreatedAt),
                modified: MakeAppTraceableTimestamp(legacyDog.LastModified),
                name: new NonEmptyString(legacyDog.Name),
                breed: breed,
                monitor: legacyDog.Monitor == null ? Maybe<Common.Domain.Monitor>.Nothing : ToDomainMonitor(legacyDog.Monitor).ToMaybe(),
                gender: legacyDog.IsFemale ? Enums.Gender.Female : Enums.Gender.Male,
                weight: weight,
                idealWeight: idealWeight,
                baselineWeight: baselineWeight,
                dateOfBirth: new DateOfBirth(legacyDog.BirthDate, legacyDog.BirthDateGuess),
                isNeutered: legacyDog.Neutered,
                profilePhotoId: legacyDog.ProfilePhotoId.ToMaybe(),
                addressId: legacyDog.AddressId.ToMaybe(),
                settings: ToDomainDogSettings(legacyDog, timestamp),
                lastSettingsChange: legacyDog.LastSettingsChange,
                activity: new Activity(Guid.NewGuid(), Maybe<ActivityBlock>.Nothing, timestamp, timestamp),
                steps: new Steps(Guid.NewGuid(), timestamp, timestamp),
                membershipId: membership,
                isVisibleInPack: legacyDog.IsVisibleInPack);
        }

        public Address ToDomainAddress(Common.Legacy.DTO.Address legacyAddress)
        {
            legacyAddress.NullGuard();

            // Strings are copied as they stand, with no trimming or emptiness check, and
            // ToLegacyAddress writes the same fields back, so the pair round-trips apart from the
            // timestamps' component tag.
            return new Address(
                id: legacyAddress.Id,
                addressLineOne: legacyAddress.AddressLineOne,
                addressLineTwo: legacyAddress.AddressLineTwo,
                addressLineThree: legacyAddress.AddressLineThree,
                townOrCity: legacyAddress.TownOrCity,
                countyOrState: legacyAddress.CountyOrState,
                postalCode: legacyAddress.PostalCode,
                countryAlpha2Code: legacyAddress.CountryAlpha2Code,
                created: MakeAppTraceableTimestamp(legacyAddress.CreatedAt),
                lastModified: MakeAppTraceableTimestamp(legacyAddress.LastModified));
        }
        
        /// <summary>
        /// All timestamps produced by this mapper are attributed to the Api component, whatever
        /// created the legacy record.
        /// </summary>
        private TraceableTimestamp MakeAppTraceableTimestamp(UtcTime at)
            => new TraceableTimestamp(ApplicationComponent.Api, at);

        /// <summary>
        /// The parameter is nullable in the signature, but the null guard still rejects a null
        /// monitor.
        /// </summary>
        public Common.Domain.Monitor ToDomainMonitor(Common.Legacy.DTO.Monitor? legacyMonitor)
        {
            legacyMonitor.NullGuard();
            
            // Version is always Unknown, so any model or firmware data on the legacy record is not
            // read. Battery voltage is read as millivolts, matching ToLegacyMonitor, which writes
            // InMillivolts back.
            return new Common.Domain.Monitor(
                id: legacyMonitor.Id,
                created: MakeAppTraceableTimestamp(legacyMonitor.CreatedAt),
                modified: MakeAppTraceableTimestamp(legacyMonitor.LastModified),
                connectionKey: ConnectionKey.From(legacyMonitor.ConnectionKey),
                iotHubSymmetricKey: ConnectionKey.From(legacyMonitor.IotHubSymmetricKey),
                epoch: legacyMonitor.Epoch,
                ieeeAddress: new IeeeAddress(legacyMonitor.IeeeAddress),
                version: MonitorVersion.Unknown,
                batteryVoltage: legacyMonitor.BatteryVoltage.HasValue
                    ? Voltage.FromMillivolts(legacyMonitor.BatteryVoltage.Value).ToMaybe()
                    : Maybe<Voltage>.Nothing);
        }

        /// <summary>
        /// Every field is copied across with no unit conversion, because the legacy names already
        /// carry the domain units (kg, cm, years, metres).
        /// </summary>
        public DogBreed ToDomainBreed(Common.Legacy.DTO.DogBreed legacyBreed)
        {
            legacyBreed.NullGuard();
            
            // Each pair of legacy minimum and maximum fields becomes one Range<int>, with the
            // minimum passed first.
            return new DogBreed(
                id: legacyBreed.Id,
                created: MakeAppTraceableTimestamp(legacyBreed.CreatedAt),
                modified: MakeAppTraceableTimestamp(legacyBreed.LastModified),
                name: new NonEmptyString(legacyBreed.Name),
                dailyExerciseGoalInMinutes: legacyBreed.DailyExerciseMinutes,
                weightRangeInKg: new Range<int>(legacyBreed.MinimumWeightKg, legacyBreed.MaximumWeightKg),
                heightRangeInCm: new Range<int>(legacyBreed.MinimumSizeCm, legacyBreed.MaximumSizeCm), 
                lifespanRangeInYears: new Range<int>(legacyBreed.MinimumLifespanYr, legacyBreed.MaximumLifespanYr), 
                defaultStrideLengthInMetres: legacyBreed.DefaultStrideLengthM, 
                monitorSettings: legacyBreed.Settings, 
                adultFromAgeInMonths: legacyBreed.AdultFromAgeInMonths,
                seniorFromAgeInMonths: legacyBreed.SeniorFromAgeInMonths);
        }

        public Common.Domain.DogSettings ToDomainDogSettings(
            Common.Legacy.DTO.Dog legacyDog, 
            TraceableTimestamp? traceableTimestamp = null)
        {
            legacyDog.NullGuard();
            // Created and modified both receive this single value, so freshly mapped settings
            // always start with equal timestamps.
            var appTimestamp = traceableTimestamp ?? MakeAppTraceableTimestamp(_timeNow.UtcNow);
            // A null, empty or whitespace-only zone name falls back to Europe/London; any other
            // text is passed to TimeZoneName as it stands.
            var timeZone = string.IsNullOrEmpty(legacyDog.IanaTimeZoneName) || string.IsNullOrWhiteSpace(legacyDog.IanaTimeZoneName)
                ? TimeZoneRepository.IanaEuropeLondon
                : new TimeZoneName(legacyDog.IanaTimeZoneName);
            // The legacy stride length is wrapped without a zero check, unlike the activity goal
            // below; ToLegacyDog writes it back through OrElseDefault.
            var overriddenStrideLengthInMetres = legacyDog.OverriddenStrideLengthM.ToMaybe();
            // Zero is the legacy marker for no overridden goal, so it maps to Nothing; ToLegacyDog
            // writes zero back through OrElse(0).
            var overriddenActiveGoal = legacyDog.OverridenGoal == 0
                ? Maybe<int>.Nothing
                : legacyDog.OverridenGoal.ToMaybe();
            var weightUnit = legacyDog.WeightUnit == Common.Legacy.Enums.WeightUnit.Kilogram 
                ? WeightUnit.Kilogram
                : WeightUnit.Pound;

            // The settings reuse the dog's id, so a dog and its settings share one identifier.
            return new Common.Domain.DogSettings(
                id: legacyDog.Id,
                created: appTimestamp,
                modified: appTimestamp,
                timeZoneName: timeZone,
                overriddenStrideLengthInMetres: overriddenStrideLengthInMetres,
                overriddenActivityGoalInMinutes: overriddenActiveGoal,
                weightUnit: weightUnit);
        }

        /// <summary>
        /// User settings and agreements get new Guids on every call, and the preferred weight and
        /// distance units are fixed at kilograms and kilometres whatever the legacy record holds.
        /// </summary>
        public User ToDomainUser(Common.Legacy.DTO.User legacyUser)
        {
            legacyUser.NullGuard();

            return new User(
                id: legacyUser.Id,
                created: MakeAppTraceableTimestamp(legacyUser.CreatedAt),
                modified: MakeAppTraceableTimestamp(legacyUser.LastModified),
                fullName: new Names(legacyUser.FirstName, legacyUser.LastName),
                contactDetails: new ContactDetails(
                    new Email(legacyUser.Email),
                    string.IsNullOrEmpty(legacyUser.MobileNumber)
                        ? Maybe<PhoneNumber>.Nothing
                        : new PhoneNumber(legacyUser.MobileNumber!).ToMaybe(),
                    legacyUser.Address != null
                        ? new Address(
                            id: legacyUser.Address.Id,
                            addressLineOne: legacyUser.Address.AddressLineOne,
                            addressLineTwo: legacyUser.Address.AddressLineTwo,
                            addressLineThree: legacyUser.Address.AddressLineThree,
                            townOrCity: legacyUser.Address.TownOrCity,
                            countyOrState: legacyUser.Address.CountyOrState,
                            postalCode: legacyUser.Address.PostalCode,
                            countryAlpha2Code: legacyUser.Address.CountryAlpha2Code,
                            created: MakeAppTraceableTimestamp(legacyUser.Address.CreatedAt),
                            lastModified: MakeAppTraceableTimestamp(legacyUser.Address.LastModified))
                            .ToMaybe()
                        : Maybe<Address>.Nothing),
                MapToUserAgreements(legacyUser),
                new UserSettings(
                    id: Guid.NewGuid(),
                    created: MakeAppTraceableTimestamp(legacyUser.CreatedAt),
                    modified: MakeAppTraceableTimestamp(legacyUser.LastModified),
                    userId: legacyUser.Id,
                    cultureInfo: legacyUser.Culture != null ? new System.Globalization.CultureInfo(legacyUser.Culture) : UserSettings.FallbackCulture,
                    preferredWeightUnit: WeightUnit.Kilogram,
                    preferredDistanceUnit: DistanceUnit.Kilometre,
                    doNotNudge: false));
        }

        /// <summary>
        /// The agreements are stamped with the user's legacy created and modified times, not the
        /// clock, so repeated mappings give the same timestamps but new ids.
        /// </summary>
        private UserAgreements MapToUserAgreements(Common.Legacy.DTO.User legacyUser)
        {
            // Each consent is mapped by GetConsent, while the older TermsAgreed flag is carried
            // over unchanged alongside them.
            return new UserAgreements(
                id: Guid.NewGuid(),
                created: MakeAppTraceableTimestamp(legacyUser.CreatedAt),
                modified: MakeAppTraceableTimestamp(legacyUser.LastModified),
                userId: legacyUser.Id,
                legacyTermsAgreed: legacyUser.TermsAgreed,
                termsOfUseAgreedTo: GetConsent(legacyUser.TermsOfUseAgreedToAt),
                privacyPolicyUnderstood: GetConsent(legacyUser.PrivacyPolicyUnderstoodAt),
                marketingConsentedTo: GetConsent(legacyUser.MarketingConsentedToAt));
        }

        /// <summary>
        /// Consent counts as given only when a defined time was stored; a null or Undefined time
        /// maps to Undefined with no consent, and ToLegacyUser writes the At value back so an
        /// Undefined time round-trips.
        /// </summary>
        private Consent GetConsent(UtcTime consentTime)
        {
            if (consentTime == null || consentTime == UtcTime.Undefined)
            {
                return new Consent(UtcTime.Undefined, false);
            }

            return new Consent(consentTime, true);
        }

        public Common.Legacy.DTO.Dog ToLegacyDog(Common.Domain.Dog domainDog)
        {
            if (domainDog == null) throw new ArgumentNullException(nameof(domainDog));
            
            var idealWeightIsSet = domainDog.IdealWeight.HasValue;
            var baselineWeightIsSet = domainDog.BaselineWeight.HasValue;

            return new Common.Legacy.DTO.Dog
            {
                Name = domainDog.Name.Value,
                Breed = ToLegacyBreed(domainDog.Breed),
                Monitor = domainDog.Monitor.HasValue ? ToLegacyMonitor(domainDog.Monitor.Value) : null,
                IsFemale = domainDog.Gender == Enums.Gender.Female,
                Weight = domainDog.Weight.In(domainDog.Settings.WeightUnit),
                WeightUnit = domainDog.Settings.WeightUnit == WeightUnit.Kilogram ? Legacy.Enums.WeightUnit.Kilogram : Legacy.Enums.WeightUnit.Pound,
                IdealWeightKg = idealWeightIsSet ? domainDog.IdealWeight.Value.Weight.In(WeightUnit.Kilogram) : 0,
                IdealWeightSetAtDate = idealWeightIsSet ? domainDog.IdealWeight.Value.DateSet : Date.Undefined,
                InitialWeightKg = idealWeightIsSet ? domainDog.IdealWeight.Value.InitialWeight.In(WeightUnit.Kilogram) : 0,
                ProportionalWeeklyChange = idealWeightIsSet ? domainDog.IdealWeight.Value.ProportionalWeeklyChange : 0,
                BaselineWeightKg = baselineWeightIsSet ? domainDog.BaselineWeight.Value.Weight.In(WeightUnit.Kilogram) : 0,
                BaselineWeightSetAtDate = baselineWeightIsSet ? domainDog.BaselineWeight.Value.SetOn : Date.Undefined,
                BirthDate = domainDog.DateOfBirth.Date,
                BirthDateGuess = domainDog.DateOfBirth.IsDayGuessed,
                Neutered = domainDog.IsNeutered,
                OverridenGoal = domainDog.Settings.OverriddenActivityGoalInMinutes.OrElse(0),
                ProfilePhotoId = domainDog.ProfilePhotoId.ToNullable(),
                AddressId = domainDog.AddressId.HasValue ? (Guid?)domainDog.AddressId.Value : null,
                OverriddenStrideLengthM = domainDog.Settings.OverriddenStrideLengthInMetres.OrElseDefault(),
                LastSyncTime = domainDog.Activity.Modified.At,
                LastSettingsChange = domainDog.LastSettingsChange,
                IanaTimeZoneName = domainDog.Settings.TimeZoneName.Value,
                Id = domainDog.Id,
                CreatedAt = domainDog.Created.At,
                LastModified = domainDog.Modified.At,
                MembershipType = domainDog.MembershipId.HasValue ? (Legacy.Enums.MembershipType) domainDog.MembershipId.Value.Type : Legacy.Enums.MembershipType.None,
                MembershipId = domainDog.MembershipId.HasValue && domainDog.MembershipId.Value.Type.Equals(AlviVel.Common.Support.Life.MembershipType.WebMembership)
                    ? (Guid?) domainDog.MembershipId.Value.Id
                    : null,
            };
        }

        public Common.Legacy.DTO.DogBreed ToLegacyBreed(Common.Domain.DogBreed domainBreed)
        {
            if (domainBreed == null) throw new ArgumentNullException(nameof(domainBreed));

            // The weight bounds go through Convert.ToInt32 to fit the legacy int fields, while the
            // height and lifespan bounds are assigned directly.
            return new Common.Legacy.DTO.DogBreed
            {
                Name = domainBreed.Name.Value,
                Id = domainBreed.Id,
                DailyExerciseMinutes = domainBreed.DailyExerciseGoalInMinutes,
                MinimumWeightKg = Convert.ToInt32(domainBreed.WeightRangeInKg.Minimum),
                MaximumWeightKg = Convert.ToInt32(domainBreed.WeightRangeInKg.Maximum),
                MinimumSizeCm = domainBreed.HeightRangeInCm.Minimum,
                MaximumSizeCm = domainBreed.HeightRangeInCm.Maximum,
                MinimumLifespanYr = domainBreed.LifespanRangeInYears.Minimum,
                MaximumLifespanYr = domainBreed.LifespanRangeInYears.Maximum,
                DefaultStrideLengthM = domainBreed.DefaultStrideLengthInMetres,
                Settings = domainBreed.MonitorSettings,
                CreatedAt = domainBreed.Created.At,
                LastModified = domainBreed.Modified.At,
                SeniorFromAgeInMonths = domainBreed.SeniorFromAgeInMonths,
                AdultFromAgeInMonths = domainBreed.AdultFromAgeInMonths
            };
        }

        public Common.Legacy.DTO.Monitor ToLegacyMonitor(Common.Domain.Monitor domainMonitor)
        {
            if (domainMonitor == null) throw new ArgumentNullException(nameof(domainMonitor));

            // The monitor type is a fixed enum value, whatever the domain monitor holds, and
            // battery voltage is written in millivolts or as null when absent.
            return new Common.Legacy.DTO.Monitor
            {
                Id = domainMonitor.Id,
                ConnectionKey = domainMonitor.ConnectionKey.Value,
                IotHubSymmetricKey = domainMonitor.IotHubSymmetricKey.Value,
                Epoch = domainMonitor.Epoch,
                IeeeAddress = domainMonitor.IeeeAddress.Address,
                CreatedAt = domainMonitor.Created.At,
                LastModified = domainMonitor.Modified.At,
                Model = domainMonitor.Version.Model,
                FirmwareVersion = domainMonitor.Version.Firmware.ToNullableReference(),
                HardwareVersion = domainMonitor.Version.Hardware.ToNullableReference(),
                BatteryVoltage = domainMonitor.BatteryVoltage.HasValue ? (int?) domainMonitor.BatteryVoltage.Value.InMillivolts : null,
                MonitorType = Shared.Enums.MonitorType.TrackitCollar
            };
        }
        
        public Common.Legacy.DTO.Address ToLegacyAddress(Common.Domain.Address domainAddress)
        {
            if (domainAddress == null) throw new ArgumentNullException(nameof(domainAddress));

            // The component attribution on the domain timestamps is lost here, because only the At
            // value is stored.
            return new Common.Legacy.DTO.Address
            {
                Id = domainAddress.Id,
                AddressLineOne = domainAddress.AddressLineOne,
                AddressLineTwo = domainAddress.AddressLineTwo,
                AddressLineThree = domainAddress.AddressLineThree,
                TownOrCity = domainAddress.TownOrCity,
                CountyOrState = domainAddress.CountyOrState,
                PostalCode = domainAddress.PostalCode,
                CountryAlpha2Code = domainAddress.CountryAlpha2Code,
                CreatedAt = domainAddress.Created.At,
                LastModified = domainAddress.Modified.At,
            };
        }

        public Common.Legacy.DTO.User ToLegacyUser(Common.Domain.User domainUser)
        {
            if (domainUser == null) throw new ArgumentNullException(nameof(domainUser));

            return new Common.Legacy.DTO.User
            {
                Id = domainUser.Id,
                Culture = domainUser.Settings.Culture.Name,
                CreatedAt = domainUser.Created.At,
                LastModified = domainUser.Modified.At,
                Email = domainUser.ContactDetails.Email.Full,
                FirstName = domainUser.FullName.First,
                LastName = domainUser.FullName.Last,
                MobileNumber = domainUser.ContactDetails.MobileNumber.HasValue 
                    ? domainUser.ContactDetails.MobileNumber.Value.Value 
                    : null,
                Address = domainUser.ContactDetails.Address.HasValue
                    ? ToLegacyAddress(domainUser.ContactDetails.Address.Value)
                    : null,
                PostalCode = domainUser.ContactDetails.Address.HasValue 
                    ? domainUser.ContactDetails.Address.Value.PostalCode
                    : null,
                TermsAgreed = domainUser.Agreements.LegacyTermsAgreed,
                TermsOfUseAgreedToAt = domainUser.Agreements.TermsOfUseAgreedTo.At,
                PrivacyPolicyUnderstoodAt = domainUser.Agreements.PrivacyPolicyUnderstood.At,
                MarketingConsentedToAt = domainUser.Agreements.MarketingConsentedTo.At,
                DoNotNudge = false
            };
        }
    }
}
