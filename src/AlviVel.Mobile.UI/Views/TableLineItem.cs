namespace AlviVel.Mobile.UI.Views
{
    /// <summary>
    /// One row of a table: a name and its value, and in a comparison the other product's value. The
    /// values may carry segment markup such as &lt;b&gt;. Key, when given, names the row for automation.
    /// </summary>
    public class TableLineItem
    {
        public TableLineItem(string name, string value, string comparisonValue = null, string key = null)
        {
            Name = name;
            Value = value;
            ComparisonValue = comparisonValue;
            Key = key;
        }

        public string Name { get; }

        public string Value { get; }

        public string ComparisonValue { get; }

        public string Key { get; }
    }
}
