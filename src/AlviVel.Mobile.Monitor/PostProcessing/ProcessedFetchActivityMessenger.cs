/*
 * Turns processed fetch results into messages, grouping them by dog. For each distinct dog it
 * sends one activity message, holding that dog's combined activity and step blocks mapped to app
 * models, and then one Bluetooth monitor result message marked Success.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Sdk;

namespace AlviVel.Mobile.Monitor.PostProcessing
{
    public class ProcessedFetchActivityMessenger : IProcessedFetchActivityMessenger
    {
        private readonly IMessenger _messenger;
        private readonly IMap _mapper;
        private readonly IValvoLiodk _valvoLiodk;

        public ProcessedFetchActivityMessenger(
            IMessenger messenger,
            IMap mapper,
            IValvoLiodk valvoLiodk)
        {
            _messenger = messenger;
            _mapper = mapper;
            _valvoLiodk = valvoLiodk;
        }

        public async Task SendActivityMessages(List<ProcessedFetchDto> results)
        {
            // Messages need to be sent per dog as the client models activity per dog
            if (!results.Any()) return;

            // Dogs are handled in the order their ids first appear in results.
            var dogResultIds = results.Select(x => x.DogId).Distinct();

            foreach (var dogId in dogResultIds)
            {
                // The blocks of all of this dog's processed fetches are joined in list order into
                // one sequence per kind.
                var processedFetchDtosForDog = results.Where(y => y.DogId == dogId);
                var activityData = processedFetchDtosForDog.SelectMany(x => x.ActivityBlocks);
                var stepData = processedFetchDtosForDog.SelectMany(x => x.StepBlocks);
                // When the dog cannot be found, Dog in both messages is null.
                // The SDK keeps the domain dog; the message carries the app's model of it, through the basic dog.
                var dog = (await _valvoLiodk.Domain.Get<AlviVel.Common.Domain.Dog>(dogId))
                    .Select(domainDog => _mapper.MapTo<Dog>(_mapper.MapTo<AlviVel.Common.Basic.DogBasic>(domainDog)));

                // Both block sequences are mapped into lists here, so the lazy queries above are
                // enumerated at this point.
                var activityMessage = new ActivityMessage
                {
                    Activity = _mapper.MapTo<List<ActivityBlock>>(activityData),
                    Dog = dog?.Value,
                    Steps = _mapper.MapTo<List<StepBlock>>(stepData),
                    From = ActivityMessage.Source.BluetoothFetch
                };

                _messenger.Send(activityMessage);

                // The dog is looked up a second time, and here the domain value is used as it is,
                // without the mapping applied for the activity message.
                var monitorMessage = new BluetoothMonitorResultMessage
                {
                    Dog = (await _valvoLiodk.Domain.Get<AlviVel.Common.Domain.Dog>(dogId))?.Value,
                    Result = BluetoothMonitorResultMessage.Status.Success
                };

                _messenger.Send(monitorMessage);
            }
        }
    }
}
