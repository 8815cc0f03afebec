using AlviVel.Mobile.UI.Collections;

namespace AlviVel.Mobile.UI.Views.Library
{
    /// <summary>
    /// One choice in a RadioGroupView: its text, an optional explanation shown under it, and
    /// whether it is the selected one.
    /// </summary>
    public class Option : PropertyChangedNotifier
    {
        public Option(string automationId, string text, string info = null)
        {
            AutomationId = automationId;
            Text = text;
            Info = info;
        }

        public string AutomationId { get; }

        public string Text { get; }

        public string Info { get; }

        public bool HasInfo => !string.IsNullOrEmpty(Info);

        public bool IsSelected
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public override string ToString() => Text;
    }
}
