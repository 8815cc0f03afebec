/*
 * Page model for syncing a monitor. It adds IsSyncing, a bindable view of the shared _inProgress
 * flag, and a command that starts a new sync through the base flow. The parameterless constructor
 * resolves dependencies from AlviVelIoC and chains to the injecting one.
 */
using System.Windows.Input;
using AlviVel.Common.Time;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services.Bluetooth;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Monitor
{
    public class SyncPageModel : BaseMonitorPageModel
    {
        /// <summary>
        /// Reads the base _inProgress field directly. Base code assigns the field without going
        /// through this setter's SetField.
        /// </summary>
        public bool IsSyncing
        {
            get => _inProgress;
            set => SetField(ref _inProgress, value);
        }

        public ICommand SyncAnotherDogCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public SyncPageModel() : this(AlviVelIoC.Resolve<IAlviVelDatabase>(),
            AlviVelIoC.Resolve<ICTBluetoothProvider>(), AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<ITimeNow>(), AlviVelIoC.Resolve<DogSelectorPageModel>(), AlviVelIoC.Resolve<IConnectivity>())
        {
            // Runs after the chained constructor has already assigned SyncAnotherDogCommand, so on
            // this path the command is assigned twice.
            SyncAnotherDogCommand = BaseCommand.FromTask(f => StartSyncing());
        }

        public SyncPageModel(IAlviVelDatabase database,
            ICTBluetoothProvider bluetoothProvider, IMessenger messenger, IApplicationState state,
            ITimeNow timeNow, DogSelectorPageModel dogSelectorPageModel, IConnectivity connectivity) : base(database,
            bluetoothProvider, messenger, state, timeNow, dogSelectorPageModel, connectivity)
        {
            // StartSyncing returns at once while an operation is in progress, so repeated taps
            // don't start overlapping syncs.
            SyncAnotherDogCommand = BaseCommand.FromTask(f => StartSyncing());
        }
    }
}
