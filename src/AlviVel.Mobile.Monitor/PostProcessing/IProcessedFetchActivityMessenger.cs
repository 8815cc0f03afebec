/*
 * Sends activity messages for a list of processed fetch results, asynchronously and without
 * returning anything.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;

namespace AlviVel.Mobile.Monitor.PostProcessing
{
    public interface IProcessedFetchActivityMessenger
    {
        Task SendActivityMessages(List<ProcessedFetchDto> results);
    }
}
