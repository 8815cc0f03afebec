using AlviVel.Mobile.Utilities.Exceptions;

namespace AlviVel.Mobile.DataAccess.Database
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
