/*
 * Records that an occurrence was removed from a property of a parent syncable object. Unlike
 * creation records, every constructor takes an explicit action time, so the moment of deletion is
 * kept apart from the occurrence's own time. The public constructors accept a user id or a User,
 * and the base class resolves the parent's id and type from the parent object. The protected JSON
 * constructor takes every field directly and is also open to subclasses.
 */
using System;
using NullGuard;
using AlviVel.Common.Domain;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using Newtonsoft.Json;

namespace AlviVel.Common.DataSync.Records
{
	[TypeQualifierAlias("OccurrenceDeletionRecord")]
	public class OccurrenceDeletionRecord<T> : OccurrenceRecord<T>, IOccurrenceDeletionRecord<T>
	{
		/// <summary>
		/// These checks run after the base constructor, which already reads parent.Id and
		/// data.Value, so a null parent or null data surfaces there as NullReferenceException; only
		/// a null propertyName or actionTime reaches these throws.
		/// </summary>
		public OccurrenceDeletionRecord(Guid userId, [NotNull] ISyncable parent, [NotNull] PropertyName propertyName, [NotNull] IOccurrence<T> data, [NotNull] UtcTime actionTime) : base(userId, parent, propertyName, data, actionTime)
		{
			if (parent == null) throw new ArgumentNullException(nameof(parent), $"[NullGuard] {nameof(parent)} is null.");
			if (propertyName == null) throw new ArgumentNullException(nameof(propertyName), $"[NullGuard] {nameof(propertyName)} is null.");
			if (data == null) throw new ArgumentNullException(nameof(data), $"[NullGuard] {nameof(data)} is null.");
			if (actionTime == null) throw new ArgumentNullException(nameof(actionTime), $"[NullGuard] {nameof(actionTime)} is null.");
		}

		public OccurrenceDeletionRecord([NotNull] User user, [NotNull] ISyncable parent, [NotNull] PropertyName propertyName, [NotNull] IOccurrence<T> data, [NotNull] UtcTime actionTime) : base(user, parent, propertyName, data, actionTime)
		{
			if (user == null) throw new ArgumentNullException(nameof(user), $"[NullGuard] {nameof(user)} is null.");
			if (parent == null) throw new ArgumentNullException(nameof(parent), $"[NullGuard] {nameof(parent)} is null.");
			if (propertyName == null) throw new ArgumentNullException(nameof(propertyName), $"[NullGuard] {nameof(propertyName)} is null.");
			if (data == null) throw new ArgumentNullException(nameof(data), $"[NullGuard] {nameof(data)} is null.");
			if (actionTime == null) throw new ArgumentNullException(nameof(actionTime), $"[NullGuard] {nameof(actionTime)} is null.");
		}

		[JsonConstructor]
		protected OccurrenceDeletionRecord(Guid userId, Guid parentId, [NotNull] TypeQualifier parentQualifier, [NotNull] TypeQualifier dataQualifier, [NotNull] PropertyName propertyName, [NotNull] Occurrence<T> data, [NotNull] UtcTime actionTime) : base(userId, parentId, parentQualifier, dataQualifier, propertyName, data, actionTime)
		{
		}
	}
}
