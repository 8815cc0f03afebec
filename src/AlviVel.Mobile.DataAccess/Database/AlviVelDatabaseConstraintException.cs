/*
 * Gives callers a separate database exception type to catch apart from its base; the message, the
 * external code and an optional cause pass unchanged to the base.
 */
using AlviVel.Mobile.Utilities.Exceptions;

namespace AlviVel.Mobile.DataAccess.Database
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    public class AlviVelDatabaseConstraintException : AlviVelDatabaseException
    {
        public AlviVelDatabaseConstraintException(string message, AlviVelException.ExternalCode code) : base(message, code)
        {
        }

        /// <summary>
        /// Keeps ex as the inner cause of the thrown exception.
        /// </summary>
        public AlviVelDatabaseConstraintException(string message, AlviVelException.ExternalCode code, System.Exception ex) : base(message, code, ex)
        {
        }
    }
}
