/*
 * Runs one fetch over a monitor connection. It reads the monitor's IEEE address, looks it up in
 * the preloaded cache and checks the link state. It then records a fetch and stores the activity
 * data, plus step data from V6, and pushes any pending breed settings. Expected problems, such as
 * an unpaired monitor or the wrong dog, come back as FetchCommunicationError values. Unexpected
 * link states and short data throw instead. The order of steps matters: the connection key is
 * written before the link state is read, the fetch row exists before data refers to its id, and
 * the monitor status is cleared last.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Mobile.Monitor.Connection;
using AlviVel.Mobile.Monitor.Metadata;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Mobile.Monitor.Storage;
using AlviVel.Mobile.Monitor.Status;
using AlviVel.Mobile.Monitor.PreLoad;
using AlviVel.Maybe;
using FetchError = AlviVel.Mobile.Monitor.Result.MonitorResult<AlviVel.Common.Identification.Id<AlviVel.Common.Domain.Dog>, AlviVel.Mobile.Monitor.Communication.FetchCommunicationError>;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal class FetchCommunicator : IFetchCommunicator
    {
        /// <summary>
        /// A chunk shorter than this is invalid. A chunk of exactly this length marks the last
        /// chunk of a long read.
        /// </summary>
        private const int MinimumValidDataLength = 2;

        private readonly IMonitorConnectionContext _monitorConnectionContext;
        private readonly IIeeeAddressReader _ieeeAddressReader;
        private readonly IFetchDataWriter _fetchStorageService;
        private readonly ISettingsWriter _settingsWriter;
        private readonly IMonitorVersionReader _monitorVersionReader;
        private readonly IBatteryLevelReader _batteryLevelReader;
        private readonly IErrorLogReader _errorLogReader;

        public FetchCommunicator(
            IMonitorConnectionContext monitorConnectionContext,
            IIeeeAddressReader ieeeAddressReader,
            IFetchDataWriter fetchStorageService,
            ISettingsWriter settingsWriter,
            IMonitorVersionReader monitorVersionReader,
            IBatteryLevelReader batteryLevelReader,
            IErrorLogReader errorLogReader)
        {
            _monitorConnectionContext = monitorConnectionContext;
            _ieeeAddressReader = ieeeAddressReader;
            _fetchStorageService = fetchStorageService;
            _settingsWriter = settingsWriter;
            _monitorVersionReader = monitorVersionReader;
            _batteryLevelReader = batteryLevelReader;
            _errorLogReader = errorLogReader;
        }

        /// <summary>
        /// The connection context opens the connection and runs the fetch inside it. The Cancelled
        /// and Timeout singletons are passed in for the context to use as results.
        /// </summary>
        public async Task<MonitorResult<Id<Dog>, FetchCommunicationError>> StoreFetchData(CancellationToken cancellationToken, IPreLoadServices preLoadServices, IStatusUpdater statusUpdater, Maybe<Id<Dog>> target)
        {
            return await _monitorConnectionContext
                .WithConnection(cancellationToken, statusUpdater, FetchCommunicationError.Cancelled.Instance, FetchCommunicationError.Timeout.Instance, 
                    async monitorConnection => await StoreFetchDataWithConnection(monitorConnection, statusUpdater, preLoadServices, target));
        }

        /// <summary>
        /// A returned dog id or error converts implicitly into the FetchError result alias.
        /// </summary>
        private async Task<FetchError> StoreFetchDataWithConnection(IMonitorConnection monitorConnection, IStatusUpdater statusUpdater, IPreLoadServices preLoadServices, Maybe<Id<Dog>> target)
        {
            var ieeeAddress = await _ieeeAddressReader.ReadIeeeAddress(monitorConnection);
            // The target is passed to the cache lookup too, so the lookup itself can take the
            // requested dog into account.
            var maybeFetchInfo = preLoadServices.MonitorCache.GetInfo(ieeeAddress, target);

            // An unknown monitor is classified only by reading its link state. No key is written
            // first, and any state other than the two not-registered states throws.
            if (!maybeFetchInfo.HasValue)
            {
                var unregisteredLinkState = await ReadLinkState(monitorConnection);

                return unregisteredLinkState switch
                {
                    LinkState.NotRegisteredNotLinked => new FetchCommunicationError.Unpaired(ieeeAddress),
                    LinkState.NotRegisteredLinkedToADevice => new FetchCommunicationError.UnrecognisedMonitor(ieeeAddress),
                    _ => throw new InvalidLinkStateException("Unexpected link state during fetch for unrecognised monitor", unregisteredLinkState)
                };
            }

            var fetchInfo = maybeFetchInfo.Value;
            var dogInfo = fetchInfo.Dog;
            var monitorInfo = fetchInfo.Monitor;

            // With no target, any dog the cache matched is accepted.
            if (target.HasValue && target.Value != dogInfo.Id)
            {
                return new FetchCommunicationError.WrongDog(dogInfo.Id, ieeeAddress);
            }

            // The stored connection key must be written before the link state is read. Only
            // RegisteredLinkedToThisDevice lets the fetch go on.
            await monitorConnection.Write(Characteristics.Link, monitorInfo.ConnectionKey);
            
            var linkState = await ReadLinkState(monitorConnection);
            switch (linkState)
            {
                case LinkState.RegisteredReadyToBeLinked: return new FetchCommunicationError.RequiresRePair(ieeeAddress);
                case LinkState.RegisteredLinkedToAnotherDevice: return new FetchCommunicationError.AlreadyPairedOtherDog(ieeeAddress);
                case LinkState.RegisteredLinkedToThisDevice: break;
                default: throw new InvalidLinkStateException("Unexpected link state during fetch for recognised monitor", linkState);
            }

            statusUpdater.UpdateStatus(Status.Status.Fetching);
            // The status byte is read once here. It decides whether the error log is read and
            // whether the status is cleared at the end.
            var status = await monitorConnection.ReadSingle(Characteristics.Status);

            // For V2 monitors `monitorInfo.Model` from the database will be `Unknown` so we need to determine which
            // type of below V3+ monitor it is
            var model = monitorInfo.Model == MonitorModelVersion.Unknown
                ? await _monitorVersionReader.ReadModel(monitorConnection)
                : monitorInfo.Model;

            // Firmware and hardware strings are read from the device only when the stored monitor
            // record marks them unknown. Otherwise they stay Nothing.
            var firmware = monitorInfo.FirmwareUnknown
                ? (await _monitorVersionReader.ReadFirmware(monitorConnection)).ToMaybe()
                : Maybe<string>.Nothing;

            var hardware = monitorInfo.HardwareUnknown
                ? (await _monitorVersionReader.ReadHardware(monitorConnection)).ToMaybe()
                : Maybe<string>.Nothing;

            // The battery level reader receives the resolved model, which may have been read from
            // the device just above.
            var batteryLevel = await _batteryLevelReader.ReadBatteryLevel(monitorConnection, model);
            var errorLog = await _errorLogReader.ReadErrorLogIfV3AndAbove(status, model, monitorConnection);
            var timestamp = preLoadServices.ServerTimeNow.Get();
            // The fetch row is added before any chunk data or settings change, because those later
            // calls need its fetchId or belong to the same fetch.
            var fetchId = await _fetchStorageService.AddFetch(timestamp, monitorInfo.Id, model, firmware, hardware, monitorInfo.Epoch, dogInfo.Id, status, batteryLevel, errorLog);

            // This block runs only when the dog has pending breed settings. The settings are
            // written to the monitor first and marked changed in storage only after that write
            // returns.
            await dogInfo.NewBreedSettings.Do(async newBreedSettings =>
            {
                await _settingsWriter.SaveSettings(monitorConnection, newBreedSettings, model);
                await _fetchStorageService.MarkSettingsChanged(dogInfo.Id);
            });

            await SaveLongCharacteristicData(fetchId, RawFetchDataType.Activity, monitorConnection, Characteristics.Activity);

            // From V6 on, a single read of total steps and current hour is stored unchanged. The
            // step log then uses the same chunked protocol as activity.
            if (model >= MonitorModelVersion.V6)
            {
                // If total steps and current hour are available, save those
                var totalStepsAndCurrentHour = await monitorConnection.Read(Characteristics.TotalStepsAndCurrentHour);
                await _fetchStorageService.AddData(fetchId, RawFetchDataType.TotalStepsAndCurrentHour, totalStepsAndCurrentHour);
                await SaveLongCharacteristicData(fetchId, RawFetchDataType.Steps, monitorConnection, Characteristics.Steps);
            }

            // The status is cleared only after all data is stored. An exception earlier in the
            // fetch leaves it untouched on the monitor.
            if (status != CommunicationConstants.MonitorStatusEmpty)
            {
                await monitorConnection.WriteSingle(Characteristics.Status, CommunicationConstants.Clear);
            }

            return dogInfo.Id;
        }

        private async Task<LinkState> ReadLinkState(IMonitorConnection monitorConnection)
        {
            return await monitorConnection.ReadEnum<LinkState>(Characteristics.Link);
        }

        /// <summary>
        /// Reads a characteristic repeatedly, storing each chunk under the same fetch and type.
        /// Every chunk longer than 2 bytes is acknowledged to request the next one. A 2-byte chunk
        /// is stored and ends the loop without an acknowledge. For example, chunks of 20, 20 and 2
        /// bytes give three AddData calls and two acknowledges.
        /// </summary>
        private async Task SaveLongCharacteristicData(FetchId fetchId, RawFetchDataType type, IMonitorConnection monitorConnection, Characteristic characteristic)
        {
            while (true)
            {
                byte[] data = await monitorConnection.Read(characteristic);
                // A 0- or 1-byte chunk throws and stops the fetch, and chunks stored before it
                // remain stored.
                if (data.Length < MinimumValidDataLength)
                {
                    throw new InvalidOperationException($"Bluetooth Characteristic Data for {type} was less than two bytes.");
                }

                await _fetchStorageService.AddData(fetchId, type, data);

                if (data.Length == MinimumValidDataLength)
                {
                    return;
                }

                await monitorConnection.WriteSingle(characteristic, CommunicationConstants.Acknowledge);
            }
        }
    }
}
