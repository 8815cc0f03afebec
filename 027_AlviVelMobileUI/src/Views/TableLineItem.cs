namespace AlviVel.Mobile.UI.Views
{
    /// <summary>
    /// One row of a two-column table: a name and its value. The value may carry segment
    /// markup such as &lt;b&gt;. Key, when given, names the row for automation.
    /// </summary>
    public class TableLineItem
    {
        public TableLineItem(string name, string value, string key = null)
        {
            Name = name;
            Value = value;
            Key = key;
        }

        public string Name { get; }

        public string Value { get; }

        public string Key { get; }
    }
}
