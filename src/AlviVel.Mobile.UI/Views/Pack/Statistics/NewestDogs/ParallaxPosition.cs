/*
 * Holds a column, a column span and a border thickness, all set once in the constructor and
 * read-only afterwards.
 */
namespace AlviVel.Mobile.UI.Views.Pack.Statistics.NewestDogs
{
    public class ParallaxPosition
    {
        /// <summary>
        /// Stores the values as given, without checking them, so zero or negative numbers are kept
        /// unchanged.
        /// </summary>
        public ParallaxPosition(int column, int columnSpan, int borderThickness)
        {
            Column = column;
            ColumnSpan = columnSpan;
            BorderThickness = borderThickness;
        }

        public int Column { get; }
        public int ColumnSpan { get; }
        public int BorderThickness { get; }
    }
}
