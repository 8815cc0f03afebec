/*
 * Page model for erasing a monitor pairing. It reuses the whole flow of BaseMonitorPageModel and
 * adds only IsErasing, a bindable view of the shared _inProgress flag. The parameterless
 * constructor resolves dependencies from AlviVelIoC, and the other passes them to the base.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services.Bluetooth;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;

namespace AlviVel.Mobile.PageModels.Monitor
{
    public class ErasePageModel : BaseMonitorPageModel
    {
        /// <summary>
        /// Reads the base _inProgress field directly. Base code assigns the field without going
        /// through this setter's SetField.
        /// </summary>
        public bool IsErasing
        {
            get => _inProgress;
            set => SetField(ref _inProgress, value);
        }

        public ErasePageModel() : this(AlviVelIoC.Resolve<IAlviVelDatabase>(),
            AlviVelIoC.Resolve<ICTBluetoothProvider>(), AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<ITimeNow>(), AlviVelIoC.Resolve<DogSelectorPageModel>(), AlviVelIoC.Resolve<IConnectivity>())
        {
        }

        public ErasePageModel(IAlviVelDatabase database,
            ICTBluetoothProvider bluetoothProvider, IMessenger messenger, IApplicationState state,
            ITimeNow timeNow, DogSelectorPageModel dogSelectorPageModel, IConnectivity connectivity) : base(database,
            bluetoothProvider, messenger, state, timeNow, dogSelectorPageModel, connectivity)
        {
        }
    }
}
