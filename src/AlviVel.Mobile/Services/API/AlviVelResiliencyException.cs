/*
 * Cancellation exception that always carries ExternalCode.ResiliencyCancelled, with a fixed
 * message when none is given.
 */
namespace AlviVel.Mobile.Services.API
{
    public class AlviVelResiliencyException : AlviVelException
    {
        public AlviVelResiliencyException() : base("Cancelling resiliency", ExternalCode.ResiliencyCancelled)
        { }
        public AlviVelResiliencyException(string message) : base(message, ExternalCode.ResiliencyCancelled)
        { }
    }
}
