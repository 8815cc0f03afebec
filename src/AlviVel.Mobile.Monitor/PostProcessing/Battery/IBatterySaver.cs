/*
 * Saves a monitor's battery voltage, keyed by the monitor's Id, only when the Maybe actually holds
 * a value.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.PostProcessing.Battery
{
    internal interface IBatterySaver
    {
        Task SaveBatteryVoltageIfExists(Maybe<Voltage> batteryLevel, Id<Common.Domain.Monitor> monitorId);
    }
}
