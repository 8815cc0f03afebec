/*
 * Implements a tappable view that lets the user pick one FilterItem from ItemsSource on an action
 * sheet over the application's main page. The tap handler shows the items' Display texts, maps the
 * chosen text back to its item and stores it in SelectedFilter. Storing it refreshes the label;
 * the handler then raises SelectedFilterChanged and runs the bound command.
 */
using AlviVel.Mobile.UI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Library.Filter
{
    public class SelectedFilterChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a new instance of <see cref="SelectedFilterChangeEventArgs"/> class
        /// </summary>
        /// <param name="newItem"><see cref="FilterItem"/> that has be selected</param>
        public SelectedFilterChangeEventArgs(FilterItem newItem)
        {
            this.SelectedFilter = newItem;
        }

        public FilterItem SelectedFilter { get; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPickerView : ContentView
    {
        /// <summary>
        /// The tap handler acts only in DisplaySheet mode, which is the default.
        /// </summary>
        public static readonly BindableProperty PickerModeProperty = BindableProperty.Create(
            nameof(PickerMode), 
            typeof(FilterPickerMode),
            typeof(FilterPickerView),
            defaultValue: FilterPickerMode.DisplaySheet,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// A null or empty list makes taps do nothing.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(List<FilterItem>),
            typeof(FilterPickerView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Two-way so that a tap selection reaches the bound source; the callback keeps
        /// SelectedFilterDisplayLabel in step, showing empty text for null.
        /// </summary>
        public static readonly BindableProperty SelectedFilterProperty = BindableProperty.Create(
            nameof(SelectedFilter),
            typeof(FilterItem),
            typeof(FilterPickerView),
            null,
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((FilterPickerView)bindable).SelectedFilterDisplayLabel.Text = newValue == null ? string.Empty : ((FilterItem)newValue).Display;
            });

        /// <summary>
        /// Runs after SelectedFilterChanged with the new item as parameter, only when CanExecute
        /// allows it.
        /// </summary>
        public static readonly BindableProperty SelelctedFilterChangedCommandProperty = BindableProperty.Create(
            nameof(SelelctedFilterChangedCommand),
            typeof(ICommand),
            typeof(FilterPickerView),
            defaultValue: null);

        public FilterPickerView()
        {
            InitializeComponent();
            // A tap anywhere on the view opens the picker.
            GestureRecognizers.Add(this.BuildTapGuestureRecogniser());
        }

        private GestureRecognizer BuildTapGuestureRecogniser()
        {
            return new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // A null list makes Count null, and null > 0 is false, so null and empty lists
                    // both skip.
                    if (ItemsSource?.Count > 0)
                    {
                        if (PickerMode == FilterPickerMode.DisplaySheet)
                        {
                            // Each text gets its first letter upper-cased, so "recent" shows as
                            // "Recent".
                            string response = await Application.Current.MainPage.DisplayActionSheet(string.Empty, CommonResources.DialogCancel, null, ItemsSource.Select(x => x.Display.First().ToString().ToUpper() + x.Display.Substring(1)).ToArray());
                            if (response is object)
                            {
                                // Lower-casing both sides undoes the capitalisation above, so
                                // "Recent" matches the item "recent"; the first match in list
                                // order wins, and a response matching no item, such as the cancel
                                // text, gives null.
                                var responseOfSelectedFilter = ItemsSource.FirstOrDefault(x => x.Display.ToLower() == response.ToLower());
                                if (responseOfSelectedFilter is object)
                                {
                                    // FilterItem does not overload ==, so this compares
                                    // references: picking the already selected instance changes
                                    // nothing and notifies no one.
                                    if (!(responseOfSelectedFilter == SelectedFilter))
                                    {
                                        // Set first so the label and binding update before
                                        // listeners read SelectedFilter.
                                        SelectedFilter = responseOfSelectedFilter;
                                        this.SelectedFilterChanged?.Invoke(this, new SelectedFilterChangeEventArgs(SelectedFilter));

                                        if (SelelctedFilterChangedCommand != null && SelelctedFilterChangedCommand.CanExecute(SelectedFilter))
                                        {
                                            SelelctedFilterChangedCommand.Execute(SelectedFilter);
                                        }
                                    }
                                }
                            }
                        }
                    }
                })
            };
        }

        /// <summary>
        /// Raised only from the tap flow, never when SelectedFilter is set by code or binding.
        /// </summary>
        public event EventHandler<SelectedFilterChangeEventArgs> SelectedFilterChanged;

        public FilterPickerMode PickerMode
        {
            get => (FilterPickerMode)GetValue(PickerModeProperty);
            set => SetValue(PickerModeProperty, value);
        }

        public List<FilterItem> ItemsSource
        {
            get => (List<FilterItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public FilterItem SelectedFilter
        {
            get => (FilterItem)GetValue(SelectedFilterProperty);
            set => SetValue(SelectedFilterProperty, value);
        }

        public ICommand SelelctedFilterChangedCommand
        {
            get => (ICommand)GetValue(SelelctedFilterChangedCommandProperty);
            set => SetValue(SelelctedFilterChangedCommandProperty, value);
        }
    }
}
