/*
 * Signals a cancelled resiliency operation; both constructors tag it with ExternalCode.Resilience
 * and differ only in whether the caller supplies the message.
 */
using AlviVel.Mobile.Utilities.Exceptions;

namespace AlviVel.Mobile.Connections.API;
using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

public class AlviVelResiliencyException : AlviVelException
{
    public AlviVelResiliencyException() : base(
        "Cancelling resiliency", ExternalCode.Resilience)
    {
    }

    public AlviVelResiliencyException(string message) : base(message, ExternalCode.Resilience)
    {
    }
}
