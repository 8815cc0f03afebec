/*
 * Declares an internal settings class that holds only an empty public constructor.
 */
namespace AlviVel.Sdk
{
    internal class AccessModifierSettings
    {
        public AccessModifierSettings()
        {
        }
    }
}
