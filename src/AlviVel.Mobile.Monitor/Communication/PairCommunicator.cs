/*
 * Pairs a monitor with a dog and returns either the new monitor model or a typed pairing error.
 * Pair hands connection setup, cancellation and timeout to the connection context, together with
 * the Cancelled and Timeout error instances, and runs PairWithConnection on the open connection.
 * That method reads the monitor's IEEE address, checks the force-pair target or the existing
 * owner, and writes the connection key to the Link characteristic. It then reads the link state
 * back to choose between an error, linking, or throwing. After a successful link it reads the
 * version values, builds the model, saves the breed's settings and, on newer models, acknowledges
 * the error log.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Connection;
using AlviVel.Mobile.Monitor.Metadata;
using AlviVel.Mobile.Monitor.PreLoad;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Mobile.Monitor.Status;
using MonitorModel = AlviVel.Mobile.Models.Monitor;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal class PairCommunicator : IPairCommunicator
    {
        private readonly IMonitorConnectionContext _monitorConnectionContext;
        private readonly IIeeeAddressReader _ieeeAddressReader;
        private readonly IDeviceReferenceWriter _deviceReferenceWriter;
        private readonly IMonitorVersionReader _monitorVersionReader;
        private readonly ISettingsWriter _settingsWriter;
        private readonly ITimeNow _timeNow;

        public PairCommunicator(
            IMonitorConnectionContext monitorConnectionContext,
            IIeeeAddressReader ieeeAddressReader,
            IDeviceReferenceWriter deviceReferenceWriter,
            IMonitorVersionReader monitorVersionReader,
            ISettingsWriter settingsWriter,
            ITimeNow timeNow)
        {
            _monitorConnectionContext = monitorConnectionContext;
            _ieeeAddressReader = ieeeAddressReader;
            _deviceReferenceWriter = deviceReferenceWriter;
            _monitorVersionReader = monitorVersionReader;
            _settingsWriter = settingsWriter;
            _timeNow = timeNow;
        }

        public async Task<MonitorResult<MonitorModel, PairCommunicationError>> Pair(
            CancellationToken cancellationToken,
            IStatusUpdater statusUpdater,
            IPairInfo pairInfo,
            Dog dog,
            Maybe<IeeeAddress> forcePairTarget)
        {
            return await _monitorConnectionContext.WithConnection<MonitorResult<MonitorModel, PairCommunicationError>>(
                cancellationToken,
                statusUpdater,
                PairCommunicationError.Cancelled.Instance,
                PairCommunicationError.Timeout.Instance,
                async monitorConnection => await PairWithConnection(
                    monitorConnection,
                    statusUpdater,
                    pairInfo,
                    dog,
                    forcePairTarget));
        }

        private async Task<MonitorResult<MonitorModel, PairCommunicationError>> PairWithConnection(
            IMonitorConnection monitorConnection,
            IStatusUpdater statusUpdater,
            IPairInfo pairInfo,
            Dog dog,
            Maybe<IeeeAddress> forcePairTarget)
        {
            statusUpdater.UpdateStatus(Status.Status.Pairing);
            var ieeeAddress = await _ieeeAddressReader.ReadIeeeAddress(monitorConnection);
            // A force pair requires the target to equal the address just read, and otherwise
            // returns an error before anything is written. When it matches, DeviceErase is sent
            // and the ownership check is skipped.
            if (forcePairTarget.HasValue)
            {
                if (!forcePairTarget.Value.Equals(ieeeAddress))
                {
                    return PairCommunicationError.ForcePairDifferentMonitor.Instance;
                }

                await monitorConnection.WriteSingle(Characteristics.Device, CommunicationConstants.DeviceErase);
            }
            else
            {
                // Without a force target, an address that pairInfo already assigns to an owner
                // returns AlreadyPairedMyDog before any write reaches the monitor.
                var owner = pairInfo.Owner(ieeeAddress, dog.Id.ToId<Dog>());
                if (owner.HasValue)
                {
                    return new PairCommunicationError.AlreadyPairedMyDog(owner.Value, ieeeAddress);
                }
            }

            // The connection key is written to Link, and the state read back from the same
            // characteristic decides the next step.
            await monitorConnection.Write(Characteristics.Link, pairInfo.MonitorConnectionKey.Bytes);
            var linkState = await ReadLinkState(monitorConnection);
            switch (linkState)
            {
                case LinkState.RegisteredLinkedToAnotherDevice:
                    return new PairCommunicationError.AlreadyPairedOtherDog(ieeeAddress);
                case LinkState.RegisteredReadyToBeLinked:
                {
                    // Writing the device reference must move the monitor to
                    // RegisteredLinkedToThisDevice. Any other state after the write throws and
                    // carries the state that was observed.
                    await _deviceReferenceWriter.WriteDeviceReference(monitorConnection, pairInfo.MonitorId);
                    var linkStateAfterLinking = await ReadLinkState(monitorConnection);
                    if (linkStateAfterLinking != LinkState.RegisteredLinkedToThisDevice)
                    {
                        throw new InvalidLinkStateException("Failed linking to device", linkStateAfterLinking);
                    }

                    // The model version read here is reused both by SaveSettings and by the V3
                    // check below.
                    var model = await _monitorVersionReader.ReadModel(monitorConnection);
                    var firmware = await _monitorVersionReader.ReadFirmware(monitorConnection);
                    var hardware = await _monitorVersionReader.ReadHardware(monitorConnection);
                    // Epoch records the pairing time from _timeNow, and BatteryVoltage is left
                    // null.
                    var monitor = new MonitorModel
                    {
                        Id = pairInfo.MonitorId.AsGuid,
                        IeeeAddress = ieeeAddress.Address,
                        ConnectionKey = pairInfo.MonitorConnectionKey.AsString,
                        Epoch = _timeNow.UtcNow,
                        BatteryVoltage = null,
                        ModelVersion = model,
                        FirmwareVersion = firmware,
                        HardwareVersion = hardware,
                        MonitorType = MonitorType.Collar
                    };
                    await _settingsWriter.SaveSettings(monitorConnection, dog.Breed.MonitorSettings, model);
                    // Only models at V3 or later get the ErrorLog acknowledge write.
                    if (model >= MonitorModelVersion.V3)
                    {
                        await monitorConnection.WriteSingle(Characteristics.ErrorLog, CommunicationConstants.Acknowledge);
                    }

                    return monitor;
                }
                // Any other state throws, including RegisteredLinkedToThisDevice when it is seen
                // before the device reference has been written.
                default:
                    throw new InvalidLinkStateException("Unexpected link state", linkState);
            }
        }

        /// <summary>
        /// The link state comes from reading the Link characteristic as an enum.
        /// </summary>
        private async Task<LinkState> ReadLinkState(IMonitorConnection monitorConnection)
        {
            return await monitorConnection.ReadEnum<LinkState>(Characteristics.Link);
        }
    }
}
