using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error.Errors
{
    public static class DogErrors
    {
        /// <summary>
        /// The short name is spelled differently from the field name, so anything matching on the
        /// short name text has to use that spelling.
        /// </summary>
        public static ErrorDefinition MonitorNotAttached =
            E.Define("MonitorNotAttatched", "There is no monitor attached to the specified dog");
        
        public static ErrorDefinition MonitorAlreadyAttached =
            E.Define("MonitorAlreadyAttached", "There is no monitor attached to the specified dog");
        
        /// <summary>
        /// The short name matches the field name, so it can be told apart from
        /// MonitorAlreadyAttached by short name.
        /// </summary>
        public static ErrorDefinition WeightOutOfBounds =
            E.Define("WeightOutOfBounds", "The weight provided is out of bounds for the dog's breed");
    }
}
