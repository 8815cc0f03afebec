/*
 * Writes each message as one line to standard output, and rejects a null message before anything
 * is written.
 */
using System;
using AlviVel.Common.Shared.IO;

namespace AlviVel.Common.Logging
{
    public class ConsoleWriter : IOutput
    {
        public void Send(string message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));

            Console.WriteLine(message ?? string.Empty);
        }
    }
}
