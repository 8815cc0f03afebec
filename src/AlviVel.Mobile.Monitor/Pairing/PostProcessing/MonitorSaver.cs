using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Monitor.PostProcessing.Battery;

namespace AlviVel.Mobile.Monitor.Pairing.PostProcessing
{
    class MonitorSaver : IMonitorSaver
    {
        private readonly IDomainDogFacade _domainDogFacade;
        private readonly IMessenger _messenger;
        private readonly IBatterySaver _batterySaver;
        private readonly IDomainMonitorFacade _domainMonitorFacade;

        public MonitorSaver(
            IDomainDogFacade dogFacade,
            IMessenger messenger,
            IBatterySaver batterySaver,
            IDomainMonitorFacade domainMonitorFacade)
        {
            _domainDogFacade = dogFacade;
            _messenger = messenger;
            _batterySaver = batterySaver;
            _domainMonitorFacade = domainMonitorFacade;
        }

        /// <summary>
        /// Order matters: detach from any previous dog, create the monitor, attach or replace it on
        /// the target dog, notify, then store the battery voltage.
        /// </summary>
        public async Task SaveMonitorData(Models.Monitor monitor, Common.Domain.Dog dog)
        {
            // 1) Handle detaching of monitor from the dog it was previously attached to
            var previouslyAttachedDog = await _domainDogFacade.GetDogForMonitorFromLocal(monitor.IeeeAddress);

            if (previouslyAttachedDog.HasValue)
            {
                // then detach monitor from previous dog before pairing to new one
                var detachedDog = await _domainMonitorFacade.DetachMonitor(previouslyAttachedDog.Value);

                // to overwrite the dog we were passed in we need to know if it had a monitor before pairing
                // since dog.Monitor will be null after pairing, we need to overwrite the passed in dog with the dog that had a monitor
                // i.e. the dog we just detached.
                if (previouslyAttachedDog.Value.Id == dog.Id)
                {
                    // Only happens when a monitor is re-paired to the same dog; the detached copy
                    // replaces the caller's stale dog so the attach-or-replace choice below sees
                    // its current state.
                    dog = detachedDog.Value;
                }
            }

            // 2) Attach new monitor to dog
            await _domainMonitorFacade.CreateMonitor(monitor);

            // A dog that still holds a different monitor gets it replaced; otherwise the new
            // monitor is attached.
            var dogWithMonitor = dog.Monitor.HasValue
                ? await _domainMonitorFacade.ReplaceMonitor(dog, monitor)
                : await _domainMonitorFacade.AttachMonitor(dog, monitor);

            // 3) send result message
            _messenger.Send(new BluetoothMonitorResultMessage
            {
                Result = BluetoothMonitorResultMessage.Status.Paired,
                Dog = dogWithMonitor.Value
            });

            // A null BatteryVoltage becomes Nothing, so no voltage is saved. Otherwise the raw
            // millivolts are converted, for example 3000 becomes 3 V.
            await _batterySaver.SaveBatteryVoltageIfExists(
                monitor.BatteryVoltage.ToMaybe().Select(Common.UnitOfMeasure.Voltage.FromMillivolts),
                monitor.Id.ToId<Common.Domain.Monitor>());
        }
    }
}
