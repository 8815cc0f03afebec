/*
 * Holds an immutable, indexable list of occurrences whose values are checked at construction to be
 * of one runtime type or a subclass of it. The type travels with the list, so callers get a
 * concrete type for values stored as object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataSync
{
	public class RuntimeTypedOccurrenceSeries : IReadOnlyList<IOccurrence<object>>
	{
		private readonly IReadOnlyList<IOccurrence<object>> _occurrences;
		private readonly Type _type;

		public RuntimeTypedOccurrenceSeries
		(
			IEnumerable<IOccurrence<object>> occurrences, 
			Type type
		)
		{
			if (occurrences == null) { throw new ArgumentNullException(nameof(occurrences)); }
			if (type == null) { throw new ArgumentNullException(nameof(type)); }
			// Rejected because every non-null value would match object, so the check below would
			// prove nothing.
			if (type == typeof(object)) { throw new ArgumentException("type must be more derived than object"); }
			var list = occurrences.ToList();
			EnsureOccurrenceValueTypesAreValid(list, type);
			_occurrences = list;
			_type = type;
		}

		private static void EnsureOccurrenceValueTypesAreValid(IReadOnlyList<IOccurrence<object>> occurrences, Type type)
		{
			var correctTypes = occurrences.All(o =>
			{
				var occurrenceType = o.Value.GetType();
				// Passes an exact match or a class derived from type, for example Dog values for
				// Animal. Implementing an interface type does not count, an empty list passes, and
				// a null Value throws NullReferenceException.
				return (occurrenceType == type || occurrenceType.IsSubclassOf(type));
			});
			if (!correctTypes) { throw new ArgumentException($"All occurrences should to be of type {type.Name}", nameof(occurrences)); }
		}

		public Type Type => _type ?? throw new InvalidOperationException("_type is null");

		public IEnumerator<IOccurrence<object>> GetEnumerator() => _occurrences.GetEnumerator() ?? throw new InvalidOperationException("_occurrences.GetEnumerator() is null");
		 
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator() ?? throw new InvalidOperationException($"{nameof(GetEnumerator)} is null");

		
		public int Count => _occurrences.Count;

		public IOccurrence<object> this[int index] => (_occurrences[index] ?? throw new InvalidOperationException());
	}
}
