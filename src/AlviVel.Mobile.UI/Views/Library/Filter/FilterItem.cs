/*
 * Pairs a label shown to the user with an arbitrary associated value.
 */
namespace AlviVel.Mobile.UI.Views.Library.Filter
{
    public class FilterItem
    {
        public string Display { get; set; }
        public object Value { get; set; }
    }
}
