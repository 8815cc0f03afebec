/*
 * Provides one shared resource manager that reads this assembly's
 * AlviVel.Common.Localisation.Resources namespace.
 */
using System.Reflection;

namespace AlviVel.Common.Localisation
{
    public static class ResourceManagers
    {
        public static LocalisationResourceManager Localisation =
            new LocalisationResourceManager("AlviVel.Common.Localisation.Resources", typeof(ResourceManagers).Assembly);
    }
}
