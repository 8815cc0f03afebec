using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Error;
using System.Collections.Generic;

namespace AlviVel.Common.Error
{
    /// <summary>
    /// Maps error definitions to CS codes.
    /// </summary>
    public static class CSCodes
    {
        private static readonly IDictionary<ErrorDefinition, uint> Codes = new Dictionary<ErrorDefinition, uint>
        {
            // This should stay as 0, since `CommonErrors.UnhandledException` is not mapped to a CS code and
            // exists outside the error mapping.
        };

        /// <summary>
        /// Any definition without an entry, including UnhandledException, maps to 0.
        /// </summary>
        public static uint GetCode([NoNullArgument] ErrorDefinition definition) => Codes.TryGetValue(definition, out var code) ? code : 0;
    }
}
