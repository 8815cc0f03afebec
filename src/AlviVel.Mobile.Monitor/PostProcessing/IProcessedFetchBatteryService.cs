/*
 * Checks processed fetch data for battery warnings synchronously; it returns nothing, so any
 * warning must be raised as a side effect.
 */
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.PostProcessing
{
    public interface IProcessedFetchBatteryService
    {
        void CheckForBatteryWarnings(ProcessedFetchDataDto results);
    }
}
