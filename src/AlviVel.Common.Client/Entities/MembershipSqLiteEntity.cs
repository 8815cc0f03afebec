/*
 * Stores a life membership as a SQLite row. Each domain-typed property from MembershipBasic is
 * marked [Ignore] and reads from or writes to a plain column property (DateTime, string or int).
 * Getters build fresh domain objects from those columns on every read, and setters flatten them
 * back. The Created and Modified timestamps write the same columns as CreatedAt and ModifiedAt and
 * their DateTime aliases, so a write through any one of them is seen by the others.
 */
using System;
using NullGuard;
using AlviVel.Common.Basic;
using AlviVel.Common.Client.Entities;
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

namespace AlviVel.Common.Client.Entities
{
    [Table("LifeMemberships")]
    public class MembershipSqLiteEntity : MembershipBasic, IStorableEntity
    {
        /// <summary>
        /// Primary key of the LifeMemberships table.
        /// </summary>
        [PrimaryKey]
        public override Guid Id { get; set; }

        [Ignore]
        public override Maybe<Date> NextPaymentDue
        {
            // A null column becomes Nothing; otherwise the stored DateTime is turned into a Date.
            get { return NullableNextPaymentDueDate.ToMaybe(TimeConvert.ToDate); }
            set 
            {
                // Nothing is stored as a null column, so it reads back as Nothing.
                var date = value.HasValue 
                    ? (DateTime?) TimeConvert.ToDateTime(value.Value) 
                    : null;

                NullableNextPaymentDueDate = date;
            }
        }

        /// <summary>
        /// The property is named NullableNextPaymentDueDate, but the SQLite column is
        /// NextPaymentDueOn.
        /// </summary>
        [Column("NextPaymentDueOn")]
        public DateTime? NullableNextPaymentDueDate { get; set; }

        [Ignore]
        public override ShopTransaction Transaction
        {
            get
            {
                // Built from five columns on every read. A null or empty Coupon becomes Nothing.
                // SubscriptionId and ProductId are wrapped in NonEmptyString, so they must hold
                // values NonEmptyString accepts before this getter is read.
                return new ShopTransaction(TimeConvert.ToDate(StartedOn),
                    string.IsNullOrEmpty(Coupon) ? Maybe<Coupon>.Nothing : new Coupon(new NonEmptyString(Coupon)).ToMaybe(),
                    new ShopOrderDefinition(
                        new NonEmptyString(SubscriptionId),
                        new NonEmptyString(ProductId),
                        ProductCategory));
            }

            set
            {
                StartedOn = TimeConvert.ToDateTime(value.CompletedOn);
                // Only the coupon's code string is kept, or null when there is no coupon. That
                // matches the getter's null-or-empty check.
                Coupon = value.Coupon.HasValue ? value.Coupon.Value.Code.Value : null;
                ProductCategory = value.Order.Category;
                ProductId = value.Order.ProductId.Value;
                SubscriptionId = value.Order.SubscriptionId.Value;
            }
        }

        public DateTime StartedOn { get; set; }

        /// <summary>
        /// The coupon code used to obtain this membership.
        /// </summary>
        [AllowNull]
        public string Coupon { get; set; }

        /// <summary>
        /// Category of the product used to give out this membership.
        /// </summary>
        public ProductCategory ProductCategory { get; set; }

        public string ProductId { get; set; }

        public virtual string SubscriptionId { get; set; }

        [Ignore]
        public override ReferralCode ReferralCode
        {
            // The referral code is re-parsed from its string column on each read.
            get { return ReferralCode.Parse(new NonEmptyString(ReferralCodeString)); }
            set { ReferralCodeString = value.Value; }
        }

        [Column("ReferralCode")]
        public string ReferralCodeString { get; set; }

        [Ignore]
        public override WrappedEnum<MembershipDisabledMode> DisabledMode
        {
            // The enum is kept as its integer index. For example, storing an index of 2 writes 2
            // to the DisabledMode column, and reading wraps 2 again.
            get { return new WrappedEnum<MembershipDisabledMode>(IntegerDisabledMode); }
            set { IntegerDisabledMode = value.Index; }
        }

        [Column("DisabledMode")]
        public int IntegerDisabledMode { get; set; }

        #region Stored / Modified Timestamp

        [Ignore]
        public UtcTime Stored
        {
            get { return TimeConvert.ToUtcTime(DateTimeStored); }
            set { DateTimeStored = TimeConvert.ToDateTime(value); }
        }

        [Column("StoredAt")]
        public DateTime DateTimeStored { get; set; }

        #endregion

        #region Created

        [Ignore]
        public UtcTime CreatedAt
        {
            get { return TimeConvert.ToUtcTime(DateTimeCreatedAt); }
            set { DateTimeCreatedAt = TimeConvert.ToDateTime(value); }
        }

        [Column("CreatedAt")]
        public DateTime DateTimeCreatedAt { get; set; }

        [Ignore]
        public UtcTime ModifiedAt
        {
            get { return TimeConvert.ToUtcTime(DateTimeModifiedAt); }
            set { DateTimeModifiedAt = TimeConvert.ToDateTime(value); }
        }

        [Column("ModifiedAt")]
        public DateTime DateTimeModifiedAt { get; set; }

        [Ignore]
        public override ITraceableTimestamp Modified
        {
            // Always reports ApplicationComponent.Client as the source. The setter keeps only
            // value.At, so any other component that is assigned is not preserved.
            get { return new TraceableTimestamp(ApplicationComponent.Client, TimeConvert.ToUtcTime(ModifiedTimestamp)); }
            set { ModifiedTimestamp = TimeConvert.ToDateTime(value.At); }
        }

        /// <summary>
        /// Not a column of its own: it reads and writes DateTimeModifiedAt, the same field used by
        /// ModifiedAt and Modified.
        /// </summary>
        [Ignore]
        public DateTime ModifiedTimestamp
        {
            get { return DateTimeModifiedAt; }
            set { DateTimeModifiedAt = value; }
        }

        [Ignore]
        public override ITraceableTimestamp Created
        {
            get { return new TraceableTimestamp(ApplicationComponent.Client, TimeConvert.ToUtcTime(CreatedTimestamp)); }
            set { CreatedTimestamp = TimeConvert.ToDateTime(value.At); }
        }

        /// <summary>
        /// Shares DateTimeCreatedAt with CreatedAt and Created.
        /// </summary>
        [Ignore]
        public DateTime CreatedTimestamp
        {
            get { return DateTimeCreatedAt; }
            set { DateTimeCreatedAt = value; }
        }

        #endregion

        public bool IsDeleted { get; set; }
    }
}
