/*
 * Request body for the HTTP client: string content, its content type, and a multipart flag.
 */
namespace AlviVel.Common.Client.Rest.Content
{
    public interface IBody
    {
        string ContentType { get; }

        string Content { get; }

        bool MultiPartData { get; }
    }
}
