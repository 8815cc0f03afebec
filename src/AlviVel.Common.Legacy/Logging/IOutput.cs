/*
 * Sink that receives an already formatted log message as text.
 */
namespace AlviVel.Common.Legacy.Logging
{
    public interface IOutput
    {
        void Send(string message);
    }
}
