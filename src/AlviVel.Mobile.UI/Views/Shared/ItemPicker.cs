/*
 * A tappable field that shows the current item and lets the user replace, clear or keep it through
 * an action sheet on the main page. Bindable properties drive the display: CurrentItem, TextField
 * and Placeholder re-render the value label, Caption shows or hides the caption, AccentColour
 * recolours every part, and IsBusy shows the spinner. A tap calls Pick, which lists ItemsSource as
 * text, maps the chosen text back to an item, and writes CurrentItem, which flows back through its
 * two-way default binding. It then reports the change, first through ItemPicked and then through
 * ItemChangedCommand. A flag keeps only one action sheet open at a time.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Shared
{
    /// <summary>
    /// Shows the current item (its TextField property, or Placeholder when there is none) under
    /// an optional caption. Tapping it lists the items in an action sheet; the choice becomes
    /// CurrentItem (two-way), and ItemChangedCommand and ItemPicked get an ItemPickerCommand
    /// saying what changed: Add (from none), Replace, Delete (the destructive button) or Cancel.
    /// </summary>
    public class ItemPicker : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(ItemPicker), null);

        /// <summary>
        /// Two-way by default, so the item chosen in Pick is written back to the bound source
        /// without the binding having to ask for it.
        /// </summary>
        public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(
            nameof(CurrentItem), typeof(object), typeof(ItemPicker), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ItemPicker)bindable).UpdateText());

        public static readonly BindableProperty TextFieldProperty = BindableProperty.Create(
            nameof(TextField), typeof(string), typeof(ItemPicker), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ItemPicker)bindable).UpdateText());

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
            nameof(Placeholder), typeof(string), typeof(ItemPicker), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ItemPicker)bindable).UpdateText());

        public static readonly BindableProperty CaptionProperty = BindableProperty.Create(
            nameof(Caption), typeof(string), typeof(ItemPicker), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ItemPicker)bindable).UpdateCaption());

        public static readonly BindableProperty NativePickerHeadingProperty = BindableProperty.Create(
            nameof(NativePickerHeading), typeof(string), typeof(ItemPicker), null);

        public static readonly BindableProperty DestructiveTextProperty = BindableProperty.Create(
            nameof(DestructiveText), typeof(string), typeof(ItemPicker), null);

        /// <summary>
        /// True by default. The destructive button is offered only when this is set to false and an
        /// item is currently chosen.
        /// </summary>
        public static readonly BindableProperty HideDestructiveProperty = BindableProperty.Create(
            nameof(HideDestructive), typeof(bool), typeof(ItemPicker), true);

        /// <summary>
        /// Only toggles the spinner's visibility. Pick reads IsBusy itself and refuses to open
        /// while it is true.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(
            nameof(IsBusy), typeof(bool), typeof(ItemPicker), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ItemPicker)bindable)._spinner.IsVisible = (bool)newValue);

        public static readonly BindableProperty ItemChangedCommandProperty = BindableProperty.Create(
            nameof(ItemChangedCommand), typeof(ICommand), typeof(ItemPicker), null);

        /// <summary>
        /// Passed on in each ItemPickerCommand, so a shared command can tell pickers apart.
        /// </summary>
        public static readonly BindableProperty ItemChangedCommandContextParameterProperty = BindableProperty.Create(
            nameof(ItemChangedCommandContextParameter), typeof(object), typeof(ItemPicker), null);

        /// <summary>
        /// Shared by the caption, the value text, the border and the spinner; UpdateColours applies
        /// it to all four.
        /// </summary>
        public static readonly BindableProperty AccentColourProperty = BindableProperty.Create(
            nameof(AccentColour), typeof(Color), typeof(ItemPicker), Colours.White,
            propertyChanged: (bindable, oldValue, newValue) => ((ItemPicker)bindable).UpdateColours());

        private readonly CustomLabel _captionLabel;
        private readonly CustomLabel _valueLabel;
        private readonly Frame _frame;
        private readonly ActivityIndicator _spinner;
        /// <summary>
        /// Set for the whole time the action sheet is open and the change is being reported, so a
        /// second tap during that time returns at once.
        /// </summary>
        private bool _isPicking;

        public ItemPicker()
        {
            _captionLabel = new CustomLabel { FontFamily = Brand.UbuntuRegular, IsVisible = false };
            _valueLabel = new CustomLabel
            {
                FontFamily = Brand.UbuntuRegular,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _spinner = new ActivityIndicator { IsRunning = true, IsVisible = false, HorizontalOptions = LayoutOptions.End, HeightRequest = 20 };
            _frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Padding = new Thickness(10, 8),
                BackgroundColor = Color.Transparent,
                Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _valueLabel, _spinner } }
            };

            Content = new StackLayout { Spacing = 5, Children = { _captionLabel, _frame } };
            // The tap runs Pick through a command. Pick's own checks, not the gesture, are what
            // stop repeated taps.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await Pick()) });
            // Default values do not raise propertyChanged, so the white accent is applied here
            // once. The value label stays empty until CurrentItem, TextField or Placeholder is
            // set.
            UpdateColours();
        }

        /// <summary>
        /// Raised after CurrentItem has been updated and before ItemChangedCommand runs, for every
        /// outcome including Cancel.
        /// </summary>
        public event EventHandler<ItemPickedEventArgs> ItemPicked;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object CurrentItem
        {
            get => GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        /// <summary>
        /// Name of the item property to show; the item's own text when empty.
        /// </summary>
        public string TextField
        {
            get => (string)GetValue(TextFieldProperty);
            set => SetValue(TextFieldProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public string NativePickerHeading
        {
            get => (string)GetValue(NativePickerHeadingProperty);
            set => SetValue(NativePickerHeadingProperty, value);
        }

        public string DestructiveText
        {
            get => (string)GetValue(DestructiveTextProperty);
            set => SetValue(DestructiveTextProperty, value);
        }

        public bool HideDestructive
        {
            get => (bool)GetValue(HideDestructiveProperty);
            set => SetValue(HideDestructiveProperty, value);
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public ICommand ItemChangedCommand
        {
            get => (ICommand)GetValue(ItemChangedCommandProperty);
            set => SetValue(ItemChangedCommandProperty, value);
        }

        public object ItemChangedCommandContextParameter
        {
            get => GetValue(ItemChangedCommandContextParameterProperty);
            set => SetValue(ItemChangedCommandContextParameterProperty, value);
        }

        public Color AccentColour
        {
            get => (Color)GetValue(AccentColourProperty);
            set => SetValue(AccentColourProperty, value);
        }

        /// <summary>
        /// Lets the user choose an item. Does nothing while busy or already choosing.
        /// </summary>
        public async Task Pick()
        {
            var page = Application.Current?.MainPage;
            if (_isPicking || IsBusy || page == null)
            {
                return;
            }

            _isPicking = true;
            try
            {
                // Copied into a list so the source is read once and texts[i] always names
                // items[i]. A null source lists nothing. ItemsSource has no change callback, so a
                // new source is read at the next tap.
                var items = (ItemsSource ?? Enumerable.Empty<object>()).Cast<object>().ToList();
                var texts = items.Select(TextOf).ToArray();
                // With no current item there is nothing to delete, so the destructive button is
                // left out. It is also left out when DestructiveText is null.
                var destruction = HideDestructive || CurrentItem == null ? null : DestructiveText;
                // Returns the text of the tapped button (an item's text, the destructive text or
                // the cancel text), or null when the sheet is dismissed.
                var choice = await page.DisplayActionSheet(NativePickerHeading, CommonResources.DialogCancel, destruction, texts);

                var previous = CurrentItem;
                ItemPickerCommand change;
                // The null check matters: with no destructive button, destruction is null, and a
                // dismissed sheet would otherwise count as Delete. The destructive test comes
                // first, so an item whose text equals DestructiveText is taken as Delete.
                if (choice != null && choice == destruction)
                {
                    CurrentItem = null;
                    change = new ItemPickerCommand(AutomationId, ChangeType.Delete, previous, null, ItemChangedCommandContextParameter);
                }
                else if (choice != null && Array.IndexOf(texts, choice) >= 0)
                {
                    // When texts repeat, IndexOf finds the first match, so of two items both shown
                    // as "Rex" the earlier one is chosen.
                    var target = items[Array.IndexOf(texts, choice)];
                    CurrentItem = target;
                    // Add when nothing was chosen before, Replace otherwise. Choosing the item
                    // that is already selected still reports Replace, with the same item on both
                    // sides.
                    change = new ItemPickerCommand(AutomationId, previous == null ? ChangeType.Add : ChangeType.Replace, previous, target, ItemChangedCommandContextParameter);
                }
                else
                {
                    // Cancel, dismissal and any text not found in the list all end up here. The
                    // old item is passed as both before and after, and CurrentItem is left
                    // unchanged.
                    change = new ItemPickerCommand(AutomationId, ChangeType.Cancel, previous, previous, ItemChangedCommandContextParameter);
                }

                ItemPicked?.Invoke(this, new ItemPickedEventArgs(change));
                var command = ItemChangedCommand;
                // The command runs only if CanExecute accepts this particular change; the event
                // has already been raised either way.
                if (command != null && command.CanExecute(change))
                {
                    command.Execute(change);
                }
            }
            finally
            {
                // Reset even when the dialog, an event handler or the command throws, so the
                // picker cannot stay locked.
                _isPicking = false;
            }
        }

        /// <summary>
        /// Returns the text for one item: null for a null item, the item's ToString when TextField
        /// is empty, and otherwise the named property's value as text. For example, TextField
        /// "Name" with an item whose Name is "Rex" gives "Rex". If the item has no such property,
        /// or the property holds null, ToString is used instead.
        /// </summary>
        private string TextOf(object item)
        {
            if (item == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(TextField))
            {
                return item.ToString();
            }

            // Looked up on each item's own runtime type, and GetRuntimeProperty also finds public
            // properties declared on base types, so items of different classes can share one
            // TextField.
            var property = item.GetType().GetRuntimeProperty(TextField);
            return property?.GetValue(item)?.ToString() ?? item.ToString();
        }

        private void UpdateText()
        {
            var hasItem = CurrentItem != null;
            _valueLabel.Text = hasItem ? TextOf(CurrentItem) : Placeholder;
            // The placeholder is dimmed to 60% opacity so it can be told apart from a chosen
            // value.
            _valueLabel.Opacity = hasItem ? 1d : 0.6d;
        }

        private void UpdateCaption()
        {
            _captionLabel.Text = Caption;
            // The caption row is hidden when the caption is null or empty, so it takes no space
            // above the frame.
            _captionLabel.IsVisible = !string.IsNullOrEmpty(Caption);
        }

        private void UpdateColours()
        {
            _captionLabel.TextColor = AccentColour;
            _valueLabel.TextColor = AccentColour;
            _frame.BorderColor = AccentColour;
            _spinner.Color = AccentColour;
        }
    }
}
