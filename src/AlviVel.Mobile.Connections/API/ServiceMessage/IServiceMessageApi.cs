/*
 * Declares a call that returns service message content, or none, with no Result.
 */
using AlviVel.Maybe;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.ServiceMessage
{
    public interface IServiceMessageApi
    {
        Task<Maybe<string>> GetServiceMessageContent();
    }
}
