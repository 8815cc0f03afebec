/*
 * Successful response carrying a collection of occurrences, always built with Success set to true.
 * Occurrences exposes the stored collection as interface values. Data returns it as a read-only
 * list of concrete Occurrence<T>, reusing the collection when it already implements that interface
 * and otherwise copying it into a new list on each read.
 */
using System;
using System.Collections.Generic;
using NullGuard;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using Newtonsoft.Json;

namespace AlviVel.Common.DataSync.Responses
{
	[TypeQualifierAlias("OccurrenceResponse")]
	public class OccurrenceResponse<T> : Response, IResponse<Occurrence<T>>
	{
		private readonly IEnumerable<IOccurrence<T>> _occurrences;

		[JsonConstructor]
		public OccurrenceResponse([NotNull] ICollection<Occurrence<T>> occurrences) : base(true)
		{
			// The caller's collection is stored by reference, not copied, so later changes to it
			// show through both properties.
			_occurrences = occurrences ?? throw new ArgumentNullException(nameof(occurrences), $"[NullGuard] {nameof(occurrences)} is null.");
		}

		[NotNull]
		public IEnumerable<IOccurrence<T>> Occurrences => _occurrences ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Support.IOccurrence`1<T>> AlviVel.Common.DataSync.Responses.OccurrenceResponse`1::Occurrences()' is null.");

		/// <summary> Not serialised </summary>
		[JsonIgnore]
		public IReadOnlyList<Occurrence<T>> Data => (Occurrences as IReadOnlyList<Occurrence<T>> ?? new List<Occurrence<T>>((IEnumerable<Occurrence<T>>) Occurrences)) ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.IReadOnlyList`1<AlviVel.Common.Support.Occurrence`1<T>> AlviVel.Common.DataSync.Responses.OccurrenceResponse`1::Data()' is null.");
	}
}
