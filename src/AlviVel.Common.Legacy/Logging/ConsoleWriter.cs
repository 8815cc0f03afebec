/*
 * Sends each log message to the debug output, with null sent as empty text.
 */
using System.Diagnostics;

namespace AlviVel.Common.Legacy.Logging
{
    public class ConsoleWriter : IOutput
    {
        public void Send(string message)
        {
            Debug.WriteLine(message ?? string.Empty);
        }
    }
}
