/*
 * Signal strength levels Zero to Four, with underlying values 0 to 4.
 */
namespace AlviVel.Common.Location
{
    public enum SignalStrength
    {
        Zero,
        One,
        Two,
        Three,
        Four
    }
}
