/*
 * Records that an occurrence was added to a property of a parent syncable object by a given user.
 * The public constructors accept the parent as an object, as an id plus type qualifier, or take a
 * User instead of a user id. All of them pass through to OccurrenceRecord, which uses the
 * occurrence's own time as the action time. The null checks in each body run only after the base
 * constructor, so a null parent object or null data fails earlier, with NullReferenceException,
 * where the base chain reads parent.Id or data.Value. The private JSON constructor rebuilds a
 * record with both qualifiers supplied.
 */
using System;
using NullGuard;
using AlviVel.Common.Domain;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using Newtonsoft.Json;

namespace AlviVel.Common.DataSync.Records
{
	[TypeQualifierAlias("OccurrenceRecord")]
	public class OccurrenceCreationRecord<T> : OccurrenceRecord<T>, IOccurrenceCreationRecord<T>
	{
		public OccurrenceCreationRecord(Guid userId, ISyncable parent, PropertyName propertyName, IOccurrence<T> data) : base(userId, parent, propertyName, data)
		{
			if (parent == null) throw new ArgumentNullException(nameof(parent), $"[NullGuard] {nameof(parent)} is null.");
			if (propertyName == null) throw new ArgumentNullException(nameof(propertyName), $"[NullGuard] {nameof(propertyName)} is null.");
			if (data == null) throw new ArgumentNullException(nameof(data), $"[NullGuard] {nameof(data)} is null.");
		}

		public OccurrenceCreationRecord(Guid userId, Guid parentId, TypeQualifier parentTypeQualifier, PropertyName propertyName, IOccurrence<T> data) : base(userId, parentId, parentTypeQualifier, propertyName, data)
		{
			if (parentTypeQualifier == null) throw new ArgumentNullException(nameof(parentTypeQualifier), $"[NullGuard] {nameof(parentTypeQualifier)} is null.");
			if (propertyName == null) throw new ArgumentNullException(nameof(propertyName), $"[NullGuard] {nameof(propertyName)} is null.");
			if (data == null) throw new ArgumentNullException(nameof(data), $"[NullGuard] {nameof(data)} is null.");
		}

		public OccurrenceCreationRecord([NotNull] User user, [NotNull] ISyncable parent, [NotNull] PropertyName propertyName, [NotNull] IOccurrence<T> data) : base(user, parent, propertyName, data)
		{
			if (user == null) throw new ArgumentNullException(nameof(user), $"[NullGuard] {nameof(user)} is null.");
			if (parent == null) throw new ArgumentNullException(nameof(parent), $"[NullGuard] {nameof(parent)} is null.");
			if (propertyName == null) throw new ArgumentNullException(nameof(propertyName), $"[NullGuard] {nameof(propertyName)} is null.");
			if (data == null) throw new ArgumentNullException(nameof(data), $"[NullGuard] {nameof(data)} is null.");
		}

		/// <summary>
		/// Passes data.Time as the action time, as the public constructors do, so no separate
		/// action time is read from JSON; data is dereferenced here before any null check.
		/// </summary>
		[JsonConstructor]
		private OccurrenceCreationRecord(Guid userId, Guid parentId, [NotNull] TypeQualifier parentQualifier, [NotNull] TypeQualifier dataQualifier, [NotNull] PropertyName propertyName, [NotNull] Occurrence<T> data) : base(userId, parentId, parentQualifier, dataQualifier, propertyName, data, data.Time)
		{
		}
	}
}
