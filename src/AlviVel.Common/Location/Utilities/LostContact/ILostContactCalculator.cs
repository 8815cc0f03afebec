/*
 * Decides from contact timings whether contact has been lost.
 */
namespace AlviVel.Common.Location.Utilities.LostContact
{
    public interface ILostContactCalculator
    {
        bool HasLostContact(ContactTimings contactTimings);
    }
}
