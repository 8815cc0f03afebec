/*
 * Asynchronous HTTP verbs against a Resource. GET, POST, PUT and DELETE yield an HttpResult and
 * HEAD a HeadResult; POST and PUT also send an IBody payload.
 */
using System.Threading.Tasks;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Results;

namespace AlviVel.Common.Client.Rest
{
    public interface IHttpClient
    {
        Task<HttpResult> Get(Resource resource);

        Task<HeadResult> Head(Resource resource);

        Task<HttpResult> Post(Resource resource, IBody body);

        Task<HttpResult> Put(Resource resource, IBody body);

        Task<HttpResult> Delete(Resource resource);
    }
}
