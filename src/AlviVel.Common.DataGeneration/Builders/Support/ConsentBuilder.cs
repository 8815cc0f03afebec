/*
 * Holds a time and a given flag for a Consent and passes both to its constructor on Build; when
 * unset, the flag is false and the time keeps its type's default.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class ConsentBuilder : IBuilder<Consent>
    {
        private UtcTime _at;
        private bool _given;

        public ConsentBuilder WithAt(UtcTime at)
        {
            _at = at;
            return this;
        }

        public ConsentBuilder WithGiven(bool given)
        {
            _given = given;
            return this;
        }

        public Consent Build()
        {
            return new Consent(_at, _given);
        }
    }
}
