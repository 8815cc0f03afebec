/*
 * An empty internal class with no members and no behaviour.
 */
namespace AlviVel.Common
{
    internal class AccessModifierSettings
    {
    }
}
