using System;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// A row of an OrangeListView: the text it shows, the item it stands for and whether it is
    /// ticked. The describer gives the item's text afresh, for example when the row is read out.
    /// </summary>
    public class ListViewItemViewModel : BasePageModel
    {
        private readonly Func<object, string> _describeItem;

        public ListViewItemViewModel(string displayText, object item, bool isSelected, Func<object, string> describeItem)
        {
            DisplayText = displayText;
            Item = item;
            IsSelected = isSelected;
            _describeItem = describeItem;
        }

        public string DisplayText { get; }

        public object Item { get; }

        public bool IsSelected
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public override string ToString() => _describeItem?.Invoke(Item) ?? DisplayText;
    }
}
