/*
 * Contract for a sink that receives string messages through Send.
 */
namespace AlviVel.Common.Shared.IO
{
    public interface IOutput
    {
        void Send(string message);
    }
}
