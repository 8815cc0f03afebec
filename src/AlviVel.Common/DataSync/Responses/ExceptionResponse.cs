/*
 * Turns an exception into a response that reports failure by passing false to the Response base
 * constructor. Only the exception's Message is kept, so its type, stack trace and inner exceptions
 * are not carried; a null Message makes the Message getter throw.
 */
namespace AlviVel.Common.DataSync.Responses
{
    using AlviVel.Common.Serialisation;
    using System;

    [TypeQualifierAlias("ExceptionResponse")]
    public class ExceptionResponse : Response
    {
        private readonly string _message;

        public ExceptionResponse(Exception exception)
            : base(false)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception), "[NullGuard] exception is null.");
            }

            _message = exception.Message;
        }

        public string Message { get { return _message ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataSync.Responses.ExceptionResponse::Message()' is null."); } }
    }
}
