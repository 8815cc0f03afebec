/*
 * Base for records that describe a change to one occurrence inside a property of a parent syncable
 * object. Every constructor overload funnels into the last one, deriving whatever the caller
 * leaves out: the parent id and type qualifier come from the parent object, the data qualifier
 * from the runtime type of the occurrence's value, the user id from a User, and the action time
 * from the occurrence's time. The full constructor hands the user id, data and data qualifier to
 * Record and keeps the parent and property details here.
 */
using System;
using AlviVel.Common.Interfaces.Support;
using NullGuard;
using AlviVel.Common.Domain;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using Newtonsoft.Json;

namespace AlviVel.Common.DataSync.Records
{
	public abstract class OccurrenceRecord<T> : Record<IOccurrence<T>>, IOccurrenceRecord<T>
	{
		private readonly TypeQualifier _parentQualifier;
		private readonly PropertyName _propertyName;
		/// <summary>
		/// Kept separately from the occurrence's time; the overloads without an explicit action
		/// time fill it with data.Time.
		/// </summary>
		private readonly UtcTime _actionTime;

		/// <summary>
		/// The parent qualifier comes from parent.GetType(), the concrete runtime type rather than
		/// ISyncable, and the data qualifier likewise from data.Value; a null Value throws
		/// NullReferenceException here.
		/// </summary>
		protected OccurrenceRecord(Guid userId, [NotNull] ISyncable parent, PropertyName propertyName, IOccurrence<T> data) : this(userId, parent.Id, new TypeQualifier(parent.GetType()), new TypeQualifier(data.Value.GetType()), propertyName, data, data.Time)
		{
		}

		protected OccurrenceRecord(Guid userId, Guid parentId, [NotNull] TypeQualifier parentTypeQualifier, PropertyName propertyName, IOccurrence<T> data) : this(userId, parentId, parentTypeQualifier, new TypeQualifier(data.Value.GetType()), propertyName, data, data.Time)
		{
		}

		/// <summary>
		/// Delegates to the userId overload, so the action time defaults to data.Time.
		/// </summary>
		protected OccurrenceRecord(User user, ISyncable parent, PropertyName propertyName, IOccurrence<T> data) : this(user.Id, parent, propertyName, data)
		{
		}

		protected OccurrenceRecord(User user, [NotNull] ISyncable parent, PropertyName propertyName, IOccurrence<T> data, [NotNull] UtcTime actionTime) : this(user.Id, parent.Id, new TypeQualifier(parent.GetType()), new TypeQualifier(data.Value.GetType()), propertyName, data, actionTime)
		{
		}

		protected OccurrenceRecord(Guid userId, [NotNull] ISyncable parent, PropertyName propertyName, IOccurrence<T> data, [NotNull] UtcTime actionTime) : this(userId, parent.Id, new TypeQualifier(parent.GetType()), new TypeQualifier(data.Value.GetType()), propertyName, data, actionTime)
		{
		}

		/// <summary>
		/// Nothing is checked here: a null qualifier, property name or action time is stored and
		/// only fails when its getter is read.
		/// </summary>
		protected OccurrenceRecord(Guid userId, Guid parentId, [NotNull] TypeQualifier parentQualifier, [NotNull] TypeQualifier dataQualifier, [NotNull] PropertyName propertyName, [NotNull] IOccurrence<T> data, [NotNull] UtcTime actionTime) : base(userId, data, dataQualifier)
		{
			ParentId = parentId;
			_parentQualifier = parentQualifier;
			_propertyName = propertyName;
			_actionTime = actionTime;
		}

		/// <summary> OccurrenceRecord' ... 'Id' returns the ParentIds Id Not serialised </summary>
		[JsonIgnore]
		public Guid Id => ParentId;

		/// <summary>The <see cref="AlviVel.Common.Interfaces.Storage.IIdentifiable.Id"/> of the object to which the occurrence belongs.</summary>
		public Guid ParentId { get; }
		/// <summary>The <see cref="TypeQualifier.TypeName"/> of the parent object.</summary>
		[NotNull]
		public TypeQualifier ParentQualifier => _parentQualifier ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Serialisation.TypeQualifier AlviVel.Common.DataSync.Records.OccurrenceRecord`1::ParentQualifier()' is null.");

		/// <summary>The name of the property in the parent instance to which the occurrences belong.</summary>
		[NotNull]
		public PropertyName PropertyName => _propertyName ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.DataSync.PropertyName AlviVel.Common.DataSync.Records.OccurrenceRecord`1::PropertyName()' is null.");

		/// <summary>The time this action occurred - will sometimes be different to the occurrence time being synced.</summary>
		[NotNull]
		public UtcTime ActionTime => _actionTime ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.DataSync.Records.OccurrenceRecord`1::ActionTime()' is null.");
	}
}
