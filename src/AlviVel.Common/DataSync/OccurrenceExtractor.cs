/*
 * Snapshots every reflected instance property of a basic object, except the excluded names, as
 * occurrence creation records for one user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Basic;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataSync
{
	public class OccurrenceExtractor
	{
		/// <summary>
		/// A ready-made exclusion set for callers. Lookups use the default case-sensitive string
		/// comparison, so "id" would not match "Id".
		/// </summary>
		public static readonly ISet<string> BasicExclusions = new HashSet<string>
		{
			"Created", "Id", "Modified", "DogId", "Transaction", "BenefactorId", "ReferralCode", "BenefactorId", "BenefactorEmail"
		};

		public IEnumerable<IOccurrenceRecord<object>> ExtractFrom
		(
			BasicObject basic, Guid userId, ISet<string> excludedPropertyNames
		)
		{
			if (basic == null) { throw new ArgumentNullException(nameof(basic)); }
			if (excludedPropertyNames == null) { throw new ArgumentNullException(nameof(excludedPropertyNames)); }
			var records = new List<OccurrenceRecord<object>>();
			var properties = Shared.Reflection.InstanceReflection.GetPropertyInfos(basic).ToList();
			var filtered = properties.Where(pi => !excludedPropertyNames.Contains(pi.Name));
			foreach (var property in filtered)
			{
				// Each occurrence is stamped with the object's creation time rather than the
				// current time, so all records from one call share the same timestamp.
				var occurrence = new Occurrence<object>(basic.Created.At, property.GetValue(basic));
				var propertyName = PropertyName.CreateFrom(property);
				var record = new OccurrenceCreationRecord<object>(userId, basic, propertyName, occurrence);
				records.Add(record);
			}
			return records;
		}

	}
}
