/*
 * Maps a membership onto the SQLite table "LifeMemberships". Each domain-typed property is marked
 * [Ignore] and converts to and from plain column properties, so only strings, numbers, enums and
 * DateTime values reach the database. Several views share one column. ModifiedAt,
 * ModifiedTimestamp and Modified all read and write DateTimeModifiedAt. CreatedAt,
 * CreatedTimestamp and Created all use DateTimeCreatedAt. Setting any one of them changes the
 * others.
 */
using System;
using NullGuard;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Shared;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Maybe;
using SQLite;

namespace AlviVel.Mobile.Client.Entities
{
    [Table("LifeMemberships")]
    public class WebMembershipSqLiteEntity : WebMembershipBasic, IStorableEntity
    {
        /// <summary>
        /// Overridden only to attach the primary-key attribute, so rows are keyed by this Guid.
        /// </summary>
        [PrimaryKey]
        public override Guid Id { get; set; }

        [Ignore]
        public override Maybe<Date> NextPaymentDue
        {
            // Nothing is stored as a null column, and a null column reads back as Nothing; a set
            // Date goes through TimeConvert in both directions.
            get => NullableNextPaymentDueDate.ToMaybe(TimeConvert.ToDate);
            set => NullableNextPaymentDueDate = value.HasValue ? TimeConvert.ToDateTime(value.Value) : (DateTime?) null;
        }

        [Column("NextPaymentDueOn")]
        public DateTime? NullableNextPaymentDueDate { get; set; }

        [Ignore]
        public override ShopTransaction Transaction
        {
            // Rebuilt from the column properties on every read, so changing a column shows up in
            // the next read. For example, a null or empty Coupon column gives Maybe Nothing, and
            // "ABC" gives a Coupon whose code is "ABC".
            get => new ShopTransaction(
                TimeConvert.ToDate(StartedOn),
                string.IsNullOrEmpty(Coupon)
                    ? Maybe<Coupon>.Nothing
                    : new Coupon(new NonEmptyString(Coupon)).ToMaybe(),
                new ShopOrderDefinition(new NonEmptyString(SubscriptionId), new NonEmptyString(ProductId),
                    ProductCategory));
            set
            {
                // The transaction's completion date is kept in the StartedOn column, and a missing
                // coupon is stored as null.
                StartedOn = TimeConvert.ToDateTime(value.CompletedOn);
                Coupon = value.Coupon.HasValue ? value.Coupon.Value.Code.Value : null;
                ProductCategory = value.Order.Category;
                ProductId = value.Order.ProductId.Value;
                SubscriptionId = value.Order.SubscriptionId.Value;
            }
        }

        public DateTime StartedOn { get; set; }

        [AllowNull]
        public string Coupon { get; set; }

        public ProductCategory ProductCategory { get; set; }

        public string ProductId { get; set; }

        public virtual string SubscriptionId { get; set; }
        
        [Ignore]
        public override ReferralCode ReferralCode
        {
            // Parsed from the stored text on each read; the setter converts the code to
            // NonEmptyString and keeps only its text.
            get => ReferralCode.Parse(new NonEmptyString(ReferralCodeString));
            set => ReferralCodeString = ((NonEmptyString) value).Value;
        }

        [Column("ReferralCode")]
        public string ReferralCodeString { get; set; }

        [Ignore]
        public override WrappedEnum<MembershipDisabledMode> DisabledMode
        {
            // The enum is stored by its integer index, so the order of its values must stay stable
            // for stored rows to read back correctly.
            get => new WrappedEnum<MembershipDisabledMode>(IntegerDisabledMode);
            set => IntegerDisabledMode = value.Index;
        }

        [Column("DisabledMode")]
        public int IntegerDisabledMode { get; set; }

        [Ignore]
        public UtcTime Stored
        {
            // Converts between UtcTime and the StoredAt column.
            get => DateTimeStored.ToUtcTime();
            set => DateTimeStored = value.ToDateTime();
        }
        [Column("StoredAt")]
        public DateTime DateTimeStored { get; set; }

        [Ignore]
        public UtcTime CreatedAt
        {
            get => DateTimeCreatedAt.ToUtcTime();
            set => DateTimeCreatedAt = value.ToDateTime();
        }
        [Column("CreatedAt")]
        public DateTime DateTimeCreatedAt { get; set; }

        [Ignore]
        public UtcTime ModifiedAt
        {
            get => DateTimeModifiedAt.ToUtcTime();
            set => DateTimeModifiedAt = value.ToDateTime();
        }

        [Column("ModifiedAt")]
        public DateTime DateTimeModifiedAt { get; set; }

        [Ignore]
        public override ITraceableTimestamp Modified
        {
            // Only the time is persisted. The getter always reports ApplicationComponent.Client as
            // the origin, and the setter drops whatever component the assigned timestamp carried.
            get => new TraceableTimestamp(ApplicationComponent.Client, ModifiedTimestamp.ToUtcTime());
            set => ModifiedTimestamp = value.At.ToDateTime();
        }

        /// <summary>
        /// A second name for DateTimeModifiedAt, ignored by SQLite so the column is mapped only
        /// once.
        /// </summary>
        [Ignore]
        public DateTime ModifiedTimestamp
        {
            get => DateTimeModifiedAt;
            set => DateTimeModifiedAt = value;
        }

        [Ignore]
        public override ITraceableTimestamp Created
        {
            // Like Modified, the origin is fixed to Client and only At is stored, here in
            // DateTimeCreatedAt.
            get => new TraceableTimestamp(ApplicationComponent.Client, CreatedTimestamp.ToUtcTime());
            set => CreatedTimestamp = value.At.ToDateTime();
        }

        [Ignore]
        public DateTime CreatedTimestamp
        {
            get => DateTimeCreatedAt;
            set => DateTimeCreatedAt = value;
        }

        public bool IsDeleted { get; set; }
        
        
    }
}
