/*
 * Models a paid web membership for a dog, created from a shop transaction and optionally renewed
 * by later payments. Begin builds a new membership in Normal mode. CancelAt and
 * UpdateNextPaymentDate return tracked updates of the disabled mode or the next payment date.
 * StateAt derives the state at an instant from those fields and the transaction's completion date.
 * Dates are judged in the platform time zone, with two days of grace on payments and a 21-day
 * window after completion.
 */
using NullGuard;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Common.Timezone;
using AlviVel.Common.UpdateTracking;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.Domain.Life
{
    [TypeQualifierAlias("Membership")]
    public class WebMembership : MembershipBase
    {
        private const int DaysOfGraceOnPayment = 2;
        private const int DaysOfProbation = 21;
        private readonly WrappedEnum<MembershipDisabledMode> disabledMode;
        private readonly Maybe<Date> nextPaymentDue;
        private readonly ShopTransaction transaction;

        /// <summary>
        /// Every reference argument, including those marked AllowNull, is checked by hand, so a
        /// null disabled mode, next payment date or transaction throws ArgumentNullException.
        /// </summary>
        public WebMembership(Guid id, 
            ITraceableTimestamp created, 
            ITraceableTimestamp modified,
            Guid dogId, 
            Guid benefactorId, 
            [AllowNull] string benefactorEmail,
            [AllowNull] ShopTransaction transaction, 
            [AllowNull] ReferralCode referralCode, 
            [AllowNull] WrappedEnum<MembershipDisabledMode> disabledMode,
            [AllowNull] Maybe<Date> nextPaymentDue) : base(id, dogId, benefactorId, benefactorEmail, referralCode, created, modified)
        {
            if (created == null) throw new ArgumentNullException(nameof(created));
            if (modified == null) throw new ArgumentNullException(nameof(modified));
            if (benefactorEmail == null) throw new ArgumentNullException(nameof(benefactorEmail));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));
            if (referralCode == null) throw new ArgumentNullException(nameof(referralCode));
            if (disabledMode == null) throw new ArgumentNullException(nameof(disabledMode));
            if (nextPaymentDue == null) throw new ArgumentNullException(nameof(nextPaymentDue));

            this.transaction = transaction;
            this.disabledMode = disabledMode;
            this.nextPaymentDue = nextPaymentDue;
        }

        public static WebMembership Begin(User benefactor, 
            Dog dog,
            ShopTransaction transaction, 
            Maybe<Date> nextPaymentDue,
            ITimeNow timeNow)
        {
            if (benefactor == null) throw new ArgumentNullException(nameof(benefactor));
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));
            if (nextPaymentDue == null) throw new ArgumentNullException(nameof(nextPaymentDue));
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow));
            // A renewable order needs a due date up front, while a non-renewable order may still
            // be given one.
            if (transaction.Order.RequiresRenewal && nextPaymentDue.HasNoValue) throw new InvalidOperationException(
                "A next payment date is required if the product requires one.");
            // One timestamp serves as both created and modified, so a new membership starts with
            // identical values.
            var fixedUpdate = new TraceableTimestamp(ApplicationComponent.Cp, timeNow.UtcNow);
            var referralCode = new ReferralCode(benefactor, dog);

            return new WebMembership(
                Guid.NewGuid(),
                fixedUpdate,
                fixedUpdate,
                dog.Id,
                benefactor.Id,
                benefactor.ContactDetails.Email.Full,
                transaction,
                referralCode,
                MembershipDisabledMode.Normal.Wrap(),
                nextPaymentDue);
        }

        [return:AllowNull]
        public WrappedEnum<MembershipDisabledMode> DisabledMode => disabledMode;

        [return:AllowNull]
        public Maybe<Date> NextPaymentDue => nextPaymentDue;

        [return:AllowNull]
        public ShopTransaction Transaction => transaction;

        public Update<WebMembership> CancelAt(UtcTime time, TrackingUpdater trackingUpdater)
        {
            if (time == null) throw new ArgumentNullException(nameof(time));
            if (trackingUpdater == null) throw new ArgumentNullException(nameof(trackingUpdater));
            // The new mode depends on the state at the cancellation time: only Probationary gives
            // CancelledInProbation, while Active and Disabled both give CancelledOutOfProbation.
            var state = StateAt(time);

            MembershipDisabledMode newMode =
                state == MembershipState.Probationary
                    ? MembershipDisabledMode.CancelledInProbation
                    : MembershipDisabledMode.CancelledOutOfProbation;

            return trackingUpdater.Update<WebMembership, WrappedEnum<MembershipDisabledMode>>(this,
                m => m.DisabledMode, newMode.Wrap());
        }

        public Update<WebMembership> UpdateNextPaymentDate(Date nextPaymentDate, TrackingUpdater trackingUpdater)
        {
            if (nextPaymentDate == null) throw new ArgumentNullException(nameof(nextPaymentDate));
            if (trackingUpdater == null) throw new ArgumentNullException(nameof(trackingUpdater));
            // Only a membership still in Normal mode with a renewable order can take a new due
            // date; a cancelled one throws.
            if (!DisabledMode.Value.Equals(MembershipDisabledMode.Normal))
                throw new InvalidOperationException(
                    $"Unable to accept payment on a terminated membership '{Id}'");
            if (!Transaction.Order.RequiresRenewal)
                throw new InvalidOperationException(
                    $"It is not possible to apply a renewal date to a non renewable " +
                    $"membership '{Id}'.");

            return trackingUpdater.Update(
                this,
                m => m.NextPaymentDue,
                nextPaymentDate.ToMaybe());
        }

        public override MembershipState StateAt(UtcTime time)
        {
            if (time == null) throw new ArgumentNullException(nameof(time));
            // Taking the date in the platform zone means day boundaries, and so the grace and
            // probation counts, follow that zone rather than UTC.
            var platformTimezone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneRepository.PlatformGmt.Value);
            var date = time.ToLocalTime(platformTimezone).Date;

            // Checks run in order and the first match wins. Any mode other than Normal gives
            // Disabled. With completion on day D and payment due on day P: D-1 is Disabled because
            // ActiveAt fails; D+10 is Probationary because IsInProbationAt stays false up to D+21;
            // D+25 is Active as long as it is no later than P+2; P+3 is Disabled as overdue.
            return 
                DisabledMode.Value != MembershipDisabledMode.Normal ? 
                    MembershipState.Disabled : 
                ActiveAt(date) == false ? 
                    MembershipState.Disabled : 
                PaymentOverdueAt(date) ? 
                    MembershipState.Disabled : 
                !IsInProbationAt(date) ? 
                    MembershipState.Probationary : 
                MembershipState.Active;
        }

        public override Date FirstPaymentDate => Transaction.CompletedOn;

        private bool PaymentOverdueAt(Date date)
        {
            // Non-renewable orders are never overdue, and returning early avoids reading
            // NextPaymentDue.Value, which may be empty for them.
            if (!Transaction.Order.RequiresRenewal) return false;
            return date > (NextPaymentDue.Value.AddDays(DaysOfGraceOnPayment));
        }

        private bool IsInProbationAt(Date date)
        {
            // True only from the 22nd day after completion onward; StateAt negates it to choose
            // Probationary.
            return date > Transaction.CompletedOn.AddDays(DaysOfProbation);
        }

        private bool ActiveAt(Date date)
        {
            // Membership counts from the completion date itself, inclusive.
            return date >= Transaction.CompletedOn;
        }
    }
}
