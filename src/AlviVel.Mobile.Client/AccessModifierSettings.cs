/*
 * Declares an internal class whose only member is an empty public constructor.
 */
namespace AlviVel.Mobile.Client
{
    class AccessModifierSettings
    {
        public AccessModifierSettings()
        {
        }
    }
}
