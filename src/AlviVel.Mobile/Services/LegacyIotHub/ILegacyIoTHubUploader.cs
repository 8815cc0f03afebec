/*
 * StartService takes an AlviVelLegacyDatabase, and Started exposes whether the service is running
 * between the start and stop calls.
 */
using AlviVel.Mobile.Services.Database;

namespace AlviVel.Mobile.Services.LegacyIotHub
{
    public interface ILegacyIoTHubUploader
    {
        void StartService(AlviVelLegacyDatabase legacyDatabase);
        void StopService();
        bool Started { get; }
    }
}
