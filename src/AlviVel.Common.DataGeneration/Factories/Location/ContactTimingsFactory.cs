/*
 * Creates ContactTimings relative to UtcTimeFactory.Now: the default has the last message sent and
 * received two minutes ago and the next one due in two minutes, while the other members shift
 * these times to model overdue or fixed-cadence contact.
 */
using AlviVel.Common.DataGeneration.Builders.Location;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Location;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories.Location
{
	public static class ContactTimingsFactory
	{
		public static ContactTimings Default => CreateBuilder().Build();

		/// <summary>
		/// The next message was due ten minutes ago, ten minutes after the last exchange twenty
		/// minutes ago.
		/// </summary>
		public static ContactTimings NextExpectedSurpassed10MinutesAgo => CreateBuilder()
			.WithLastMessageSentAt(UtcTimeFactory.Now.AddMinutes(-20))
			.WithLastMessageReceivedAt(UtcTimeFactory.Now.AddMinutes(-20))
			.WithNextMessageExpectedAt(UtcTimeFactory.Now.AddMinutes(-10))
			.Build();

		public static ContactTimings WithCadenceOf(int cadenceInSeconds)
		{
			var now = UtcTimeFactory.Now;

			// Now is read once, so both last-message times sit exactly one cadence before the
			// expected time; a cadence of 60 gives last at now minus 60 seconds and next at now.
			return CreateBuilder()
				.WithLastMessageSentAt(now.AddSeconds(-cadenceInSeconds))
				.WithLastMessageReceivedAt(now.AddSeconds(-cadenceInSeconds))
				.WithNextMessageExpectedAt(now)
				.Build();
		}

		public static ContactTimings WithCadenceOf(int cadenceInSeconds, UtcTime nextMessageExpectedAt)
		{
			return CreateBuilder()
				.WithLastMessageSentAt(nextMessageExpectedAt.AddSeconds(-cadenceInSeconds))
				.WithLastMessageReceivedAt(nextMessageExpectedAt.AddSeconds(-cadenceInSeconds))
				.WithNextMessageExpectedAt(nextMessageExpectedAt)
				.Build();
		}

		public static ContactTimingsBuilder CreateBuilder()
		{
			return new ContactTimingsBuilder()
				.WithLastMessageSentAt(UtcTimeFactory.Now.AddMinutes(-2))
				.WithLastMessageReceivedAt(UtcTimeFactory.Now.AddMinutes(-2))
				.WithNextMessageExpectedAt(UtcTimeFactory.Now.AddMinutes(2));
		}
	}
}
