/*
 * Turns the low-battery entries of a processed fetch result into one LowBatteryMessage listing the
 * dogs' names. When there are no such entries, no message is sent at all.
 */
using System.Linq;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Mobile.Messaging;

namespace AlviVel.Mobile.Monitor.PostProcessing
{
    public class ProcessedFetchBatteryService : IProcessedFetchBatteryService
    {
        private readonly IMessenger _messenger;

        public ProcessedFetchBatteryService(IMessenger messenger)
        {
            _messenger = messenger;
        }

        public void CheckForBatteryWarnings(ProcessedFetchDataDto processedFetchDataDto)
        {
            if (processedFetchDataDto.LowBatteries.Any())
            {
                var lowBatteryDogs = processedFetchDataDto
                    .LowBatteries
                    .Select(dto => dto.DogName)
                    .ToList();
                _messenger.Send(new LowBatteryMessage(lowBatteryDogs));
            }
        }
    }
}
