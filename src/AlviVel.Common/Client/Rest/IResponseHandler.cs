/*
 * Converts a raw response of type TRes into an HttpResult, or into a HeadResult for HEAD.
 */
using AlviVel.Common.Client.Results;
using RestSharp;

namespace AlviVel.Common.Client.Rest
{
    public interface IResponseHandler<in TRes>
    {
        HeadResult HandleHead(TRes response);

        HttpResult Handle(TRes response);
    }
}
