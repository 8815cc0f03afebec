/*
 * Stores a monitor's battery voltage on its domain record when a voltage is supplied. It loads the
 * monitor by id through the SDK domain and applies WithBatteryVoltage inside an Update with
 * default options. When no voltage is given or no monitor matches the id, nothing is written and
 * no error is raised.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;

namespace AlviVel.Mobile.Monitor.PostProcessing.Battery
{
    class BatterySaver : IBatterySaver
    {
        private readonly IValvoLiodk _valvoLiodk;

        public BatterySaver(IValvoLiodk valvoLiodk)
        {
            _valvoLiodk = valvoLiodk;
        }

        public async Task SaveBatteryVoltageIfExists(
            Maybe<Voltage> batteryLevel, Id<Common.Domain.Monitor> monitorId)
        {
            if (batteryLevel.HasValue)
            {
                var maybeParent = await _valvoLiodk.Domain.Get<Common.Domain.Monitor>(monitorId.AsGuid);
                if (!maybeParent.HasValue)
                {
                    return; // Silently abort
                }

                var parent = maybeParent.Value;
                // The voltage is unwrapped before the update, so the lambda only captures a plain
                // value.
                var voltage = batteryLevel.Value;

                await _valvoLiodk.Domain.Update(
                    parent,
                    (monitor, u) => monitor.WithBatteryVoltage(voltage, u),
                    UpdateOptions.Default);
            }
        }
    }
}
