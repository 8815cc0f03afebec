/*
 * Declares a timestamp that records which application component acted and when, read from JSON
 * through a custom converter.
 */
using Newtonsoft.Json;
using AlviVel.Common.Shared;
using AlviVel.Common.Time;

namespace AlviVel.Common.Interfaces.Timestamp
{
    [JsonConverter(typeof(InterfaceTraceableTimestampJsonConverter))]
	public interface ITraceableTimestamp
	{
		ApplicationComponent By { get; }

		UtcTime At { get; }
	}
}
