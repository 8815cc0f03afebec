/*
 * Implements IOutput with a Send that drops every message unwritten.
 */
using AlviVel.Common.Legacy.Logging;

namespace AlviVel.Mobile.Services.Logger
{
    public class DebugConsoleWriter : IOutput
    {
        public void Send(string message)
        {
        }
    }
}
