/*
 * Supplies ILogger instances for tests: NoOp discards entries, Console writes through
 * LogToConsoleAdapter using platform time, and each access builds a new Logger.
 */
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Logging;

namespace AlviVel.Common.DataGeneration.Factories.Logging
{
	public class LoggerFactory
	{
		protected LoggerFactory()
		{
		}
		
		public static ILogger NoOp => new Logger(new NoOpLogAdapter());
		public static ILogger Console => new Logger(new LogToConsoleAdapter(TimeNowFactory.PlatformTime));

		private class NoOpLogAdapter : ILogAdapter
		{
			public void Send(LogEntry logEntry)
			{
				// ignored
			}

			/// <summary>
			/// Returns true for every level, so entries reach Send, which drops them.
			/// </summary>
			public bool ShouldLog(LogLevel level)
			{
				return true;
			}
		}
	}
}
