/*
 * Holds one shared string constant for the effects group name.
 */
namespace AlviVel.Mobile.Effects
{
    public static class EffectsResolutionGroup
    {
        public const string UriHostNameType = "AlviVel";
    }
}
