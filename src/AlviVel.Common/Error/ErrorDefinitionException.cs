using System;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error
{
    /// <summary>
    /// Exception added to control the basic ErrorDefinition improper
    /// - While <see cref="ErrorDefinition"/> is used to derive an error
    /// - Use this to catch the scenario where it is not used correctly
    /// </summary>
    public class ErrorDefinitionException : Exception
    {
        /// <summary>
        /// Holds the definition that was rejected, so a catch block can see which error broke the
        /// expected flow.
        /// </summary>
        private readonly ErrorDefinition _errorDefinition;

        public ErrorDefinitionException(ErrorDefinition errorDefinition)
            : base($"{BaseMessage} {errorDefinition}")
        {
            _errorDefinition = errorDefinition ?? throw new ArgumentNullException(nameof(errorDefinition));
        }

        public ErrorDefinition ErrorDefinition
        {
            get => _errorDefinition;
        }
        
        /// <summary>
        /// Shared prefix that ErrorDefinitionHandler puts into its log data before it throws this
        /// exception.
        /// </summary>
        public static string BaseMessage = "Error definition not allowed:";
    }
}
