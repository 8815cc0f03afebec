/*
 * Signals an unusable API response, passing the message, the caller-chosen ExternalCode and an
 * optional underlying exception to AlviVelException.
 */
using System;

namespace AlviVel.Mobile.Services.API
{
    public class AlviVelApiServiceException : AlviVelException
    {
        public AlviVelApiServiceException(string message, ExternalCode code) : base(message, code)
        {
        }

        public AlviVelApiServiceException(string message, ExternalCode code, Exception ex) : base(message, code, ex)
        {
        }
    }
}
