/*
 * Gives database failures their own exception type under the shared AlviVel exception, forwarding
 * the message and external code to it.
 */
using AlviVel.Mobile.Utilities.Exceptions;

namespace AlviVel.Mobile.DataAccess.Database
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    public class AlviVelDatabaseException : AlviVelException
    {
        /// <summary>
        /// ExternalCode is the nested type inherited from the base, so it needs no prefix here.
        /// </summary>
        public AlviVelDatabaseException(string message, ExternalCode code) : base(message, code)
        {
        }

        public AlviVelDatabaseException(string message, ExternalCode code, System.Exception ex) : base(message, code, ex)
        {
        }
    }
}
