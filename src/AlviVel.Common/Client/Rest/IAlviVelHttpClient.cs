/*
 * HTTP verbs against a Resource. Get, Post, Put and Delete return an HttpResult, while Head
 * returns a HeadResult. Post and Put also take an IBody.
 */
using System.Threading.Tasks;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Results;

namespace AlviVel.Common.Client.Rest
{
    public interface IAlviVelHttpClient
    {
        Task<HttpResult> Get(Resource resource);

        Task<HeadResult> Head(Resource resource);

        Task<HttpResult> Post(Resource resource, IBody body);

        Task<HttpResult> Put(Resource resource, IBody body);

        Task<HttpResult> Delete(Resource resource);
    }
}
