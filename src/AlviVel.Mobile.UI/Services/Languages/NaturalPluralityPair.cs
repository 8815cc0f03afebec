/*
 * Singular and plural text for one unit, chosen by count; ForTimeSince formats the count into
 * Plural.
 */
namespace AlviVel.Mobile.UI.Services.Languages
{
    public class NaturalPluralityPair
    {
        public NaturalPluralityPair(string singular, string plural)
        {
            Singular = singular;
            Plural = plural;
        }

        public string Singular { get; }
        public string Plural { get; }
    }
}
