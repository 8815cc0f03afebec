/*
 * Service calls for sync. DataPush sends a client-to-service message and returns response content;
 * DataPull returns typed data as an IResponse. CheckAppUpgrade uses a client secret token rather
 * than HTTP credentials and returns a plain bool instead of a Result.
 */
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.DataSync.Responses;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support.AppVersioning;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataSync
{
    public interface IDataApi
    {
        Task<Result<ResponseContent>> DataPush(ClientToServiceMessage data, IHttpAuthCredentials credentials);

        Task<Result<IResponse<T>>> DataPull<T>(
            ClientToServiceMessage data, IHttpAuthCredentials credentials);

        Task<bool> CheckAppUpgrade(AppInformation appInformation, NonEmptyString clientSecretToken);
    }
}
