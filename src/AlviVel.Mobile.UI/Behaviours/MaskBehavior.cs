/*
 * Formats text typed into a TextBox's inner entry against a mask. Once attached, it handles each
 * text change in three steps. It caps MaxLength when the text fills the mask. On edits that do not
 * shorten the text, it inserts mask characters other than 'X' before the last typed character. It
 * then writes the result back to the entry.
 */
using AlviVel.Mobile.UI.Views.Library;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Behaviours
{
    public class MaskBehavior : Behavior<TextBox>
    {
        private string _mask = "";
        public string Mask
        {
            get => _mask;
            set
            {
                _mask = value;
            }
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            Entry entry = sender as Entry;
            string text = entry.Text;

            if (string.IsNullOrEmpty(text)) return;

            if (!string.IsNullOrWhiteSpace(Mask))
            {
                // When the text reaches the mask's length, MaxLength is pinned to it; for mask
                // "XX/XX" input stops at five characters.
                if (text.Length == _mask.Length)
                {
                    entry.MaxLength = _mask.Length;
                }
            }

            if (args.OldTextValue == null || args.OldTextValue.Length <= args.NewTextValue.Length)
            {
                // With mask "XX/XX" and typed "123", Mask[2] is '/', so '/' goes in before the 3,
                // giving "12/3". The next pass sees Mask[3] is 'X' and changes nothing.
                for (int i = Mask.Length; i >= text.Length; i--)
                {
                    if (Mask[text.Length - 1] != 'X')
                    {
                        text = text.Insert(text.Length - 1, Mask[
                            text.Length - 1].ToString());
                    }
                }
            }

            entry.Text = text;
        }

        protected override void OnAttachedTo(TextBox textBox)
        {
            // The handler goes on the inner entry, not the TextBox. OnDetachingFrom removes that
            // same handler.
            textBox.TextEntry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(textBox);
        }

        protected override void OnDetachingFrom(TextBox textBox)
        {
            textBox.TextEntry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(textBox);
        }
    }
}
