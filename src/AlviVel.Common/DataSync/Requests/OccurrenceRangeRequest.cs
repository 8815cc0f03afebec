/*
 * Asks for the occurrences stored in one property of one parent object within a UTC time range.
 * The JSON constructor rejects a null qualifier, property name or range, so the getters' throws
 * serve only as fallbacks. Two requests are equal when parent qualifier, property name, parent id
 * and time range all match. The data type qualifier is neither compared nor hashed, so requests
 * that differ only in data type count as equal. ToString delegates to Stringify.Class.
 */
using System;
using System.Collections.Generic;
using NullGuard;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.Shared.Serialisation;
using Newtonsoft.Json;

namespace AlviVel.Common.DataSync.Requests
{
	[TypeQualifierAlias("OccurrenceRangeRequest")]
	public class OccurrenceRangeRequest : ItemRequest, IEquatable<OccurrenceRangeRequest>
	{
		private readonly TypeQualifier _parentTypeQualifier;
		private readonly PropertyName _propertyName;
		private readonly UtcTimeRange _timeRange;

		[JsonConstructor]
		public OccurrenceRangeRequest([NotNull] TypeQualifier parentTypeQualifier, [NotNull] TypeQualifier dataTypeQualifier, [NotNull] PropertyName propertyName, Guid parentId, [NotNull] UtcTimeRange timeRange) : base(dataTypeQualifier)
		{
			_parentTypeQualifier = parentTypeQualifier ?? throw new ArgumentNullException(nameof(parentTypeQualifier), $"[NullGuard] {nameof(parentTypeQualifier)} is null.");
			// By the time this runs the base constructor has already stored dataTypeQualifier; the
			// check only stops construction.
			if (dataTypeQualifier == null) throw new ArgumentNullException(nameof(dataTypeQualifier), $"[NullGuard] {nameof(dataTypeQualifier)} is null.");
			_propertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName), $"[NullGuard] {nameof(propertyName)} is null.");
			ParentId = parentId;
			_timeRange = timeRange ?? throw new ArgumentNullException(nameof(timeRange), $"[NullGuard] {nameof(timeRange)} is null.");
		}

		/// <summary>The type qualifier of the parent object owning the occurrences.</summary>
		[NotNull]
		public TypeQualifier ParentTypeQualifier => _parentTypeQualifier ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Serialisation.TypeQualifier AlviVel.Common.DataSync.Requests.OccurrenceRangeRequest::ParentTypeQualifier()' is null.");

		/// <summary>The name of the property in the parent object owning the occurrences.</summary>
		[NotNull]
		public PropertyName PropertyName => _propertyName ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.DataSync.PropertyName AlviVel.Common.DataSync.Requests.OccurrenceRangeRequest::PropertyName()' is null.");

		/// <summary>The ID of the parent object owning the occurrences.</summary>
		public Guid ParentId { get; }

		/// <summary>The range of time to request.</summary>
		[NotNull]
		public UtcTimeRange TimeRange => _timeRange ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Ranges.UtcTimeRange AlviVel.Common.DataSync.Requests.OccurrenceRangeRequest::TimeRange()' is null.");

		/// <summary>
		/// Uses the default comparers, which call each member's own Equals, and compares the same
		/// four members as the typed Equals and GetHashCode so the three stay consistent; the
		/// as-cast accepts subclasses, so a WeightOccurrenceRangeRequest can equal a plain request.
		/// </summary>
		public override bool Equals([AllowNull] object obj)
		{
			var other = obj as OccurrenceRangeRequest;
			return other != null &&
			       EqualityComparer<TypeQualifier>.Default.Equals(ParentTypeQualifier, other.ParentTypeQualifier) &&
			       EqualityComparer<PropertyName>.Default.Equals(PropertyName, other.PropertyName) &&
			       ParentId.Equals(other.ParentId) &&
			       EqualityComparer<UtcTimeRange>.Default.Equals(TimeRange, other.TimeRange);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The null tests never succeed because the getters throw on null, so each member
				// always contributes its own hash.
				var hashCode = ParentTypeQualifier != null ? ParentTypeQualifier.GetHashCode() : 0;
				// Multiplying by 397 before each XOR makes the hash depend on member order, and
				// unchecked lets the product wrap instead of throwing; if every member hash were
				// 1, the steps give 1, 396, 157213 and finally 62413560.
				hashCode = (hashCode * 397) ^ (PropertyName != null ? PropertyName.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ ParentId.GetHashCode();
				hashCode = (hashCode * 397) ^ (TimeRange != null ? TimeRange.GetHashCode() : 0);
				return hashCode;
			}
		}

		public bool Equals([AllowNull] OccurrenceRangeRequest other)
		{
			if (other == null) return false;
			// Skips the member comparisons when both references point to the same instance.
			if (ReferenceEquals(this, other)) return true;
			// Equals(a, b) here is the static object.Equals, which handles nulls and then calls
			// a.Equals(b).
			return
				Equals(ParentTypeQualifier, other.ParentTypeQualifier) &&
				Equals(PropertyName, other.PropertyName) &&
				ParentId.Equals(other.ParentId) &&
				Equals(TimeRange, other.TimeRange);
		}

		public override string ToString() => Stringify.Class(this) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.DataSync.Requests.OccurrenceRangeRequest::ToString()' is null.");
	}
}
