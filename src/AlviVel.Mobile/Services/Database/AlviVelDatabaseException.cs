using AlviVel.Common;

namespace AlviVel.Mobile.Services.Database
{
    /// <summary>
    /// Database-specific AlviVelException that carries an external error code.
    /// </summary>
    public class AlviVelDatabaseException : AlviVelException
    {
        public AlviVelDatabaseException(string message, AlviVelException.ExternalCode code) : base(message, code)
        {
        }

        public AlviVelDatabaseException(string message, AlviVelException.ExternalCode code, System.Exception ex) : base(message, code, ex)
        {
        }
    }
}
