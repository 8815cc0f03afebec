/*
 * Declares the async fetch-data contract: PreLoad returns preload data, and Upload sends a list of
 * fetches and returns their processed outcome.
 */
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Shared.Monad;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Fetch
{
    public interface IFetchDataApi
    {
        Task<Result<PreLoadDataDto>> PreLoad();
        Task<Result<ProcessedFetchDataDto>> Upload(List<FetchDto> fetches);
    }
}
