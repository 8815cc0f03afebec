/*
 * Creates BatteryInfo test values: CreateBuilder sets a half-charged, not-charging default, and
 * each named property overrides both the charging state and the level.
 */
using AlviVel.Common.DataGeneration.Builders.Location;
using AlviVel.Common.Location;

namespace AlviVel.Common.DataGeneration.Factories.Location
{
	public static class BatteryInfoFactory
	{
		public static BatteryInfo Default => CreateBuilder().Build();

		/// <summary>
		/// The level is a fraction, so 0.10 means ten percent and 1.0 a full battery, matching the
		/// property names.
		/// </summary>
		public static BatteryInfo LowBattery => CreateBuilder().WithIsCharging(false).WithBatteryLevelFraction(0.10).Build();
		public static BatteryInfo FullBattery => CreateBuilder().WithIsCharging(false).WithBatteryLevelFraction(1.0).Build();
		public static BatteryInfo LowBatteryOnCharge => CreateBuilder().WithIsCharging(true).WithBatteryLevelFraction(0.10).Build();
		public static BatteryInfo FullBatteryOnCharge => CreateBuilder().WithIsCharging(true).WithBatteryLevelFraction(1.0).Build();

		public static BatteryInfoBuilder CreateBuilder()
		{
			return new BatteryInfoBuilder()
				.WithBatteryLevelFraction(0.50)
				.WithIsCharging(false);
		}
	}
}
