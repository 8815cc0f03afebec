/*
 * Holds a segment limit and three cut-off values for seconds, minutes and hours, and passes them
 * in that order to the LostContactInfo constructor when Build is called. Each value starts at 0
 * and is stored unchecked.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Location;

namespace AlviVel.Common.DataGeneration.Builders.Location
{
    public class LostContactInfoBuilder : IBuilder<LostContactInfo>
    {
        private int _segmentLimit;
        private int _secondCutOff;
        private int _minuteCutOff;
        private int _hourCutOff;

        public LostContactInfoBuilder WithSegmentLimit(int segmentLimit)
        {
            _segmentLimit = segmentLimit;
            return this;
        }

        public LostContactInfoBuilder WithSecondCutOff(int secondCutOff)
        {
            _secondCutOff = secondCutOff;
            return this;
        }

        public LostContactInfoBuilder WithMinuteCutOff(int minuteCutOff)
        {
            _minuteCutOff = minuteCutOff;
            return this;
        }

        public LostContactInfoBuilder WithHourCutOff(int hourCutOff)
        {
            _hourCutOff = hourCutOff;
            return this;
        }

        public LostContactInfo Build()
        {
            // All four arguments are ints, so swapping two of them would still compile; keep this
            // order aligned with the constructor.
            return new LostContactInfo(_segmentLimit, _secondCutOff, _minuteCutOff, _hourCutOff);
        }
    }
}
