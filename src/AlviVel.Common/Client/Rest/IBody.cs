/*
 * Contract for a request body: its MIME content type plus its content as text.
 */
namespace AlviVel.Common.Client.Rest
{
    public interface IBody
    {
        string ContentType { get; }

        string Content { get; }
    }
}
