using AlviVel.Common.Localisation;

namespace AlviVel.Sdk.Resources
{
    public static class ResourceManagers
    {
        /// <summary>
        /// Base name must match the namespace of the localisation resources embedded in the
        /// ValvoLiodk assembly.
        /// </summary>
        public static LocalisationResourceManager Localisation = new LocalisationResourceManager("AlviVel.Sdk.Resources.Localisation", typeof(ValvoLiodk).Assembly);
    }
}
