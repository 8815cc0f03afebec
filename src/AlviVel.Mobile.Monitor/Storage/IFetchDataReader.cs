/*
 * Reads the stored fetches, raw data and dog settings synchronously as lists; a fetch's monitor
 * version may be absent.
 */
using System.Collections.Generic;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.Storage
{
    internal interface IFetchDataReader
    {
        List<FetchRecord> GetAllFetches();
        List<RawFetchDataEntity> GetAllRawData();
        Maybe<MonitorVersion> GetMonitorVersion(FetchId fetchId);
        List<DogSettingsEntity> GetAllMonitorSettings();
    }
}
