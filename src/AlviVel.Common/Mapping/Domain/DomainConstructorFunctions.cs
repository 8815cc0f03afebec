namespace AlviVel.Common.Mapping.Domain
{
    using AlviVel.Common.Domain;
    using AlviVel.Maybe;
    using Basic = AlviVel.Common.Basic;
    using Domain = AlviVel.Common.Domain;
    using Support = AlviVel.Common.Support;
    using UnitOfMeasure = AlviVel.Common.UnitOfMeasure;

    /// <summary>
    ///     Basic constructor methods for converting from basic to domain.
    /// </summary>
    public static class DomainConstructorFunctions
    {
        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.Dog Dog(Basic.DogBasic basic)
        {
            // Every converter rejects a null record up front, so a missing nested part fails with
            // its own parameter name instead of a null dereference further in.
            Guard.NotNull(basic, nameof(basic));

            // The membership stays Nothing unless the record has both a type other than None and
            // an identifier; either one alone is not enough to build a membership id.
            var membershipId = Maybe<Domain.Life.DogMembershipId>.Nothing;
            if (basic.MembershipType != Support.Life.MembershipType.None && basic.MembershipId.HasValue)
            {
                membershipId = new Domain.Life.DogMembershipId(
                    basic.MembershipId.Value,
                    basic.MembershipType).ToMaybe();
            }

            // Only the monitor is optional here. Breed, settings, activity and steps each go
            // through a converter that guards against null, so a dog record missing any of them
            // throws.
            return BasicToDomain(
                    basic,
                    basic.Monitor.Select(DomainConstructorFunctions.Monitor),
                    DomainConstructorFunctions.DogBreed(basic.Breed),
                    DomainConstructorFunctions.Settings(basic.Settings),
                    membershipId,
                    DomainConstructorFunctions.Activity(basic.Activity),
                    DomainConstructorFunctions.Steps(basic.Steps));
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static DogBreed DogBreed(Basic.DogBreedBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            return new DogBreed(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.Name,
                    basic.DailyExerciseGoalInMinutes,
                    basic.WeightRangeInKg,
                    basic.HeightRangeInCm,
                    basic.LifespanRangeInYears,
                    basic.DefaultStrideLengthInMetres,
                    basic.MonitorSettings,
                    basic.AdultFromAgeInMonths,
                    basic.SeniorFromAgeInMonths
                );
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.Monitor Monitor(Basic.MonitorBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            // A null stored voltage is turned into Nothing explicitly rather than being passed to
            // ToMaybe. The percentage is passed through as stored.
            return new Domain.Monitor(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.ConnectionKey,
                    basic.IotHubSymmetricKey,
                    basic.Epoch,
                    basic.IeeeAddress,
                    basic.Version,
                    basic.BatteryVoltage == null
                        ? Maybe<UnitOfMeasure.Voltage>.Nothing
                        : basic.BatteryVoltage.ToMaybe());
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.DogSettings Settings(Basic.DogSettingsBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            return new Domain.DogSettings(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.TimeZoneName,
                    basic.OverriddenStrideLengthInMetres,
                    basic.OverriddenActivityGoalInMinutes,
                    basic.WeightUnit);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.Life.WebMembership WebMembership(Basic.WebMembershipBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            return new Domain.Life.WebMembership(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.DogId,
                    basic.BenefactorId,
                    basic.BenefactorEmail,
                    basic.Transaction,
                    basic.ReferralCode,
                    basic.DisabledMode,
                    basic.NextPaymentDue);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.Life.SubscriptionPlanMembership SubscriptionPlanMembership(Basic.SubscriptionPlanMembershipBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            // The stored state id is wrapped in a SubscriptionPlanState here; the record holds
            // only the raw id.
            return new Domain.Life.SubscriptionPlanMembership(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.DogId,
                    basic.SubscriptionPlanId,
                    basic.BenefactorId,
                    basic.BenefactorEmail,
                    basic.TransactionId,
                    basic.PlatformTypeId,
                    basic.OrderReference,
                    basic.ReferralCode,
                    new Support.Life.SubscriptionPlanState(basic.SubscriptionPlanStateId),
                    basic.ExpirationDate);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.Life.InsuranceMembership InsuranceMembership(Basic.InsuranceMembershipBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            // The arguments are positional and in a different order from the other memberships,
            // with Created and Modified after ReferralCode. Reordering them must follow the
            // constructor.
            return new Domain.Life.InsuranceMembership(
                    basic.Id,
                    basic.DogId,
                    basic.BenefactorId,
                    basic.BenefactorEmail,
                    basic.ReferralCode,
                    basic.Created,
                    basic.Modified,
                    basic.InsurancePolicyId);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.Life.SubscriptionPlan SubscriptionPlan(Basic.SubscriptionPlanBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            return new Domain.Life.SubscriptionPlan(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.Product,
                    basic.PlatformTypeId,
                    basic.PaymentTypeId,
                    basic.PayerIdentifier,
                    basic.PurchaseToken,
                    basic.TransactionId,
                    basic.State,
                    basic.OrderReference,
                    basic.ExpirationDate);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.User User(Basic.UserBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            // A user is built with contact details, agreements and settings together; each nested
            // converter throws if its part is null.
            return new Domain.User(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.FullName,
                    DomainConstructorFunctions.ContactDetails(basic.ContactDetails),
                    Agreements(basic.Agreements),
                    UserSettings(basic.Settings));
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static ContactDetails ContactDetails(Basic.ContactDetailsBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            return new ContactDetails(basic.Email, basic.MobileNumber, basic.Address);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static UserAgreements Agreements(Basic.UserAgreementsBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            return new UserAgreements(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.UserId,
                    basic.LegacyTermsAgreed,
                    basic.TermsOfUseAgreedTo,
                    basic.PrivacyPolicyUnderstood,
                    basic.MarketingConsentedTo);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static UserSettings UserSettings(Basic.UserSettingsBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            return new UserSettings(
                    basic.Id,
                    basic.Created,
                    basic.Modified,
                    basic.Id,
                    basic.Culture,
                    basic.PreferredWeightUnit,
                    basic.PreferredDistanceUnit,
                    basic.DoNotNudge);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.Steps Steps(Basic.StepsBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            // Steps carries only its identity and timestamps; nothing else is read from the stored
            // record.
            return new Domain.Steps(
                basic.Id,
                basic.Created,
                basic.Modified);
        }

        /// <summary>
        ///     Converts from an anemic model to an immutable real object.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <returns>The immutable real object.</returns>
        public static Domain.Activity Activity(Basic.ActivityBasic basic)
        {
            Guard.NotNull(basic, nameof(basic));

            // The activity block is always Nothing on this path; no block data is read from the
            // stored record.
            return new Domain.Activity(
                basic.Id,
                Maybe<Support.ActivityBlock>.Nothing,
                basic.Created,
                basic.Modified);
        }

        /// <summary>
        ///     Basic approach to anemic model conversion to domain.
        /// </summary>
        /// <param name="basic">The anemic model.</param>
        /// <param name="monitor">The monitor.</param>
        /// <param name="breed">The breed.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="membership">The membership.</param>
        /// <param name="activity">The activity.</param>
        /// <param name="steps">The steps.</param>
        /// <returns>The constructed instance.</returns>
        private static Domain.Dog BasicToDomain(
            Basic.DogBasic basic,
            Maybe<Domain.Monitor> monitor,
            Domain.DogBreed breed,
            Domain.DogSettings settings,
            Maybe<Domain.Life.DogMembershipId> membership,
            Domain.Activity activity,
            Domain.Steps steps)
        {
            // The arguments are positional, so their order must match the Dog constructor. The
            // profile photo id is lifted into a Maybe here.
            return new Domain.Dog(
                basic.Id,
                basic.Created,
                basic.Modified,
                basic.Name,
                breed,
                monitor,
                basic.Gender,
                basic.Weight,
                basic.IdealWeight,
                basic.BaselineWeight,
                basic.DateOfBirth,
                basic.IsNeutered,
                basic.ProfilePhotoId.ToMaybe(),
                basic.AddressId,
                settings,
                basic.LastSettingsChange,
                activity,
                steps,
                membership,
                basic.IsVisibleInPack,
                basic.AwardedBadges);
        }
    }
}
