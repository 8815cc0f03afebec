/*
 * Presents a dropdown of the next 30 days and turns the chosen entry back into a Date. The list
 * starts with a placeholder prompt, then localised labels for today and tomorrow, then formatted
 * dates. Setting DateNow rebuilds the item list from that day. Setting DateIndex reads the item
 * text at that position and derives Date from it, so it depends on the list built from the current
 * DateNow. Formatting uses the localised date provider that the constructor stores in a static
 * field.
 */
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Forms;
using AlviVel.Common.Time;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Date = AlviVel.Common.Time.Date;

namespace AlviVel.Mobile.UI.Views.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DatePicker : ContentView
	{
        /// <summary>
        /// Static, so every picker shares it and it is replaced each time one is constructed; the
        /// static list builder below reads it.
        /// </summary>
        private static ILocalisedDateTimeProvider _dateProvider;

        public static BindableProperty DateNowProperty = BindablePropertyCreator.Create<DatePicker, Date>(self => self.DateNow,
            defaultValue: default, BindingMode.OneWay, propertyChanged: OnDateNowChanged);

        public static BindableProperty DateProperty = BindablePropertyCreator.Create<DatePicker, Date>(self => self.Date);

        public static readonly BindableProperty DateIndexProperty = BindablePropertyCreator.Create<DatePicker, int>(p => p.DateIndex, defaultValue: -1, propertyChanged: OnDateIndexChanged);

        public static readonly BindableProperty ValueTextColorProperty = BindablePropertyCreator.Create<DatePicker, Color>(p => p.ValueTextColor, Brand.PrimaryText, BindingMode.OneWay);

        public DatePicker ()
		{
			InitializeComponent ();
            _dateProvider = StaticServiceProvider.GetRequiredService<ILocalisedDateTimeProvider>();
            // Lets the XAML picker's bindings resolve against this view's properties, such as
            // DateIndex and ValueTextColor.
            CustomPicker.BindingContext = this;
        }

        private static void InitialiseDateDropdownInTheFuture(DatePicker datePicker, int numberOfDays)
        {
            datePicker.CustomPicker.Items.Clear();
            datePicker.CustomPicker.Items.Add(CommonResources.DatePickerChooseADate);
            // Rebuilding the list always returns the selection to the placeholder prompt.
            datePicker.CustomPicker.SelectedIndex = 0;

            var today = datePicker.DateNow;
            var dates = new List<Date>();

            var until = today.AddDays(numberOfDays);
            // The end is exclusive: with 30 days, the loop visits today through today plus 29,
            // giving the placeholder, two labels and 28 formatted dates, 31 items in all.
            for (var date = today; date < until; date = date.AddDays(1))
            {
                if (date == today)
                    datePicker.CustomPicker.Items.Add(CommonResources.TimeToday);
                else if (date == today.AddDays(1))
                    datePicker.CustomPicker.Items.Add(CommonResources.TimeTomorrow);
                else
                    dates.Add(date);
            }

            // Formatted dates are appended after the loop; order is kept because today and
            // tomorrow are always the first two iterations.
            foreach (var formatted in dates.Select(date => _dateProvider.Get(date, DateTimeViewFormat.DayMonthNameYear)))
                datePicker.CustomPicker.Items.Add(formatted);
        }

        private static void OnDateIndexChanged(BindableObject bindable, int oldvalue, int newvalue)
        {
            var self = (DatePicker)bindable;

            // Index 0 (the placeholder) and the default of -1 are not looked up; they yield the
            // text "0", which goes through the same checks below.
            var text = newvalue > 0 ? self.CustomPicker.Items[newvalue] : 0.ToString();

            if (self == null)
                return;

            var today = self.DateNow;
            // Text that parses sets Date directly; otherwise the localised labels map to DateNow
            // or the day after, and any other text clears Date.
            if (Date.TryParse(text, out Date date))
                self.Date = date;
            else if (text == CommonResources.TimeToday)
                self.Date = today;
            else if (text == CommonResources.TimeTomorrow)
                self.Date = today.AddDays(1);
            else
                self.Date = null;
        }

        public Date DateNow
        {
            get => (Date)GetValue(DateNowProperty);
            set => SetValue(DateNowProperty, value);
        }

        private static void OnDateNowChanged(BindableObject bindable, Date oldvalue, Date newvalue)
        {
            var self = (DatePicker)bindable;
            // Each change of DateNow rebuilds the next 30 days from the new value.
            InitialiseDateDropdownInTheFuture(self, 30);
        }

        public Date Date
		{
            get => (Date)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
		}

        public int DateIndex
        {
            get => (int)GetValue(DateIndexProperty);
            set => SetValue(DateIndexProperty, value);
        }

        public Color ValueTextColor
        {
            get => (Color)GetValue(ValueTextColorProperty);
            set => SetValue(ValueTextColorProperty, value);
        }
    }
}
