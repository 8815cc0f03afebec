/*
 * Deserialises occurrence range requests sent under the "OccurrenceRequest" alias, which carry no
 * data type qualifier. The private JSON constructor fixes the data type to Weight and passes
 * everything else to OccurrenceRangeRequest.
 */
using System;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.UnitOfMeasure;
using Newtonsoft.Json;

namespace AlviVel.Common.DataSync.Requests
{
	[TypeQualifierAlias("OccurrenceRequest")]
	[Obsolete("Legacy support. Use the Occurrence request ctor directly.")]
	public sealed class WeightOccurrenceRangeRequest : OccurrenceRangeRequest
	{
		[JsonConstructor]
		private WeightOccurrenceRangeRequest(TypeQualifier parentTypeQualifier, PropertyName propertyName, Guid parentId, UtcTimeRange timeRange) : base(parentTypeQualifier, new TypeQualifier(typeof(Weight)), propertyName, parentId, timeRange)
		{
		}
	}
}
