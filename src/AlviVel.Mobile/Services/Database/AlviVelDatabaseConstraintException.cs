/*
 * Database exception subtype for constraint failures, passing message, external code and optional
 * inner exception straight to AlviVelDatabaseException.
 */
using AlviVel.Common;

namespace AlviVel.Mobile.Services.Database
{
    public class AlviVelDatabaseConstraintException : AlviVelDatabaseException
    {
        public AlviVelDatabaseConstraintException(string message, AlviVelException.ExternalCode code) : base(message, code)
        {
        }

        public AlviVelDatabaseConstraintException(string message, AlviVelException.ExternalCode code, System.Exception ex) : base(message, code, ex)
        {
        }
    }
}
