/*
 * Carries the answer of an app upgrade check as one read-only flag, with an alias name for
 * serialisation.
 */
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Support.AppVersioning
{
    [TypeQualifierAlias("AppUpgradeCheckResult")]
    public class AppUpgradeCheckResult
    {
        public AppUpgradeCheckResult(bool forceUpgradeRequired)
        {
            ForceUpgradeRequired = forceUpgradeRequired;
        }

        public bool ForceUpgradeRequired { get; }
    }
}
