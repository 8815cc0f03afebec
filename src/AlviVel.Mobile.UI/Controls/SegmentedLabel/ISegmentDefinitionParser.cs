using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Controls.SegmentedLabel
{
    public interface ISegmentDefinitionParser
    {
        /// <summary>
        /// Splits a marked-up text into its differently styled segments, with {0}, {1}, ... in
        /// each segment's text replaced by the given arguments.
        /// </summary>
        IEnumerable<SegmentDefinition> Parse(string segmentedString, params object[] formatArgs);
    }
}
