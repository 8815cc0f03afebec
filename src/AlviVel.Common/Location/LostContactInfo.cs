/*
 * Immutable set of four integer limits read from JSON through the annotated constructor; each is
 * stored as given, with no check against negative or zero values.
 */
using Newtonsoft.Json;

namespace AlviVel.Common.Location
{
    public class LostContactInfo
    {
        [JsonConstructor]
        public LostContactInfo(int segmentLimit, int secondCutOff, int minuteCutOff, int hourCutOff)
        {
            SegmentLimit = segmentLimit;
            SecondCutOff = secondCutOff;
            MinuteCutOff = minuteCutOff;
            HourCutOff = hourCutOff;
        }
        
        public int SegmentLimit { get; }
        public int SecondCutOff { get; }
        public int MinuteCutOff { get; }
        public int HourCutOff { get; }
    }
}
