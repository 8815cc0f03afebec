using AlviVel.Mobile.Utilities.Exceptions;

namespace AlviVel.Mobile.Connections.API;
using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
/// <summary>
/// Exception raised when a AlviVel API response maps to a failure, carrying the external code
/// chosen by the caller.
/// </summary>
public class AlviVelApiServiceException : AlviVelException
{
    public AlviVelApiServiceException(
        string? message,
        ExternalCode code) : base(message, code)
    {

    }

    public AlviVelApiServiceException(
        string? message,
        ExternalCode code,
        Exception? ex) : base(message, code, ex)
    {

    }
}
