/*
 * Maps a subscription plan membership onto the SubscriptionPlanMembership SQLite table. Members
 * typed with domain values are marked Ignore and act as views that convert to and from the plain
 * DateTime and string columns the ORM persists, so each value lives in a single column. Stored and
 * IsDeleted are filled by the syncable repository: Stored on each insert and update, IsDeleted for
 * soft deletion.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Shared;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using SQLite;

namespace AlviVel.Mobile.Client.Entities
{
	// ReSharper disable once InconsistentNaming
	[Table("SubscriptionPlanMembership")]
	public class SubscriptionPlanMembershipSqLiteEntity : SubscriptionPlanMembershipBasic, IStorableEntity
	{
		[PrimaryKey]
		public override Guid Id { get; set; }

		/// <summary>
		/// Only ExpirationDateTime is persisted; reading converts it back to a Date.
		/// </summary>
		[Ignore]
		public override Date ExpirationDate { get => ExpirationDateTime.ToDate(); set => ExpirationDateTime = value.ToDateTime(); }
		[Column("Expiration")]
		public DateTime ExpirationDateTime { get; set; }
		[Column("CreatedAt")]
		public DateTime DateTimeCreatedAt { get; set; }
		[Ignore]
		public UtcTime CreatedAt { get => DateTimeCreatedAt.ToUtcTime(); set => DateTimeCreatedAt = value.ToDateTime(); }
		/// <summary>
		/// The source component is not persisted. Reading always rebuilds it as Mobile, and setting
		/// keeps only the At instant, which goes through CreatedTimestamp into the CreatedAt
		/// column.
		/// </summary>
		[Ignore]
		public override ITraceableTimestamp Created { get => new TraceableTimestamp(ApplicationComponent.Mobile, CreatedTimestamp.ToUtcTime()); set => CreatedTimestamp = value.At.ToDateTime(); }
		[Ignore]
		public DateTime CreatedTimestamp { get => DateTimeCreatedAt; set => DateTimeCreatedAt = value; }
		[Column("ModifiedAt")]
		public DateTime DateTimeModifiedAt { get; set; }
		[Ignore]
		public UtcTime ModifiedAt { get => DateTimeModifiedAt.ToUtcTime(); set => DateTimeModifiedAt = value.ToDateTime(); }
		[Ignore]
		public override ReferralCode ReferralCode { get => ReferralCode.Parse(new NonEmptyString(ReferralCodeString)); set => ReferralCodeString = value.Value; }
		[Column("ReferralCode")]
		public string ReferralCodeString { get; set; }
		/// <summary>
		/// Behaves like Created: it writes through ModifiedTimestamp into the ModifiedAt column.
		/// </summary>
		[Ignore]
		public override ITraceableTimestamp Modified { get => new TraceableTimestamp(ApplicationComponent.Mobile, ModifiedTimestamp.ToUtcTime()); set => ModifiedTimestamp = value.At.ToDateTime(); }
		[Ignore]
		public DateTime ModifiedTimestamp { get => DateTimeModifiedAt; set => DateTimeModifiedAt = value; }
		[Column("StoredAt")]
		public DateTime DateTimeStored { get; set; }
		[Ignore]
		public UtcTime Stored { get => DateTimeStored.ToUtcTime(); set => DateTimeStored = value.ToDateTime(); }
		public bool IsDeleted { get; set; }
	}
}
