/*
 * Returns the same injected logger shim for every category name, so all SignalR client logging
 * passes through one ISignalRLoggerShim, and disposal releases nothing.
 */
using System;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public class SignalRLoggingProviderShim : ISignalRLoggingProviderShim, Microsoft.Extensions.Logging.ILoggerProvider, IDisposable
    {
        private readonly ISignalRLoggerShim _signalRLoggerShim;
        
        public SignalRLoggingProviderShim(ISignalRLoggerShim signalRLoggerShim) => 
            _signalRLoggerShim = signalRLoggerShim;
        
        public Microsoft.Extensions.Logging.ILogger CreateLogger(string categoryName) => 
            _signalRLoggerShim;
        
        public void Dispose()
        {
        }
    }
}
