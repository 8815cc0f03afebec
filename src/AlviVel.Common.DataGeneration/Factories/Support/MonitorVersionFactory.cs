/*
 * Supplies MonitorVersion values for model versions 1 to 4, each access building a new instance
 * from the model version and two fixed version strings wrapped as Maybe values.
 */
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Support
{
	public static class MonitorVersionFactory
	{
		public static MonitorVersion V4 => new MonitorVersion(MonitorModelVersion.Version4, "0.04".ToMaybe(), "4.00".ToMaybe());
		public static MonitorVersion V3 => new MonitorVersion(MonitorModelVersion.Version3, "0.03".ToMaybe(), "3.00".ToMaybe());
		public static MonitorVersion V2 => new MonitorVersion(MonitorModelVersion.Version2, "0.02".ToMaybe(), "2.04".ToMaybe());
		public static MonitorVersion V1 => new MonitorVersion(MonitorModelVersion.Version1, "0.01".ToMaybe(), "1.01".ToMaybe());
	}
}
