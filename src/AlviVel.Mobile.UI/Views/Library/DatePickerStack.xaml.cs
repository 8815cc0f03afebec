/*
 * Presents a date as three dropdowns for day, month and year, each headed by a placeholder entry,
 * and exposes the selections as bindable integer properties. Day and YearIndex hold picker
 * positions, while Month is passed to DaysInMonth as a month number and Year as a calendar year.
 * Changing the month, or the year while February is selected, rebuilds the day list to that
 * month's length and clamps the chosen day. Year and YearIndex update each other through their
 * change callbacks, so a binding may set either one.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Theme;
using System;
using System.Linq.Expressions;
using DependencyService = AlviVel.Mobile.DependencyInjection.StaticServiceProvider;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatePickerStack : ContentView
    {
        /// <summary>
        /// Day is a picker index, not a day of the month: 0 is the 'Day' placeholder, 1 is
        /// 'Unknown', and day d sits at index d + 1.
        /// </summary>
        public static readonly BindableProperty DayProperty = BindablePropertyCreator.Create((DatePickerStack p) => p.Day, 0, BindingMode.TwoWay);
        public static readonly BindableProperty MonthProperty = BindablePropertyCreator.Create((DatePickerStack p) => p.Month, 0, BindingMode.TwoWay, propertyChanged: OnMonthChanged);
        public static readonly BindableProperty YearProperty = BindablePropertyCreator.Create((DatePickerStack p) => p.Year, 0, BindingMode.TwoWay, propertyChanged: OnYearChanged);
        /// <summary>
        /// YearIndex is the position in the year list, where 0 is the placeholder; Year is that
        /// entry's parsed text, so index 1 gives the current year.
        /// </summary>
        public static readonly BindableProperty YearIndexProperty = BindablePropertyCreator.Create((DatePickerStack p) => p.YearIndex, 0, BindingMode.TwoWay, propertyChanged: OnYearIndexChanged);
        public static readonly BindableProperty ValueTextColorProperty = BindablePropertyCreator.Create((DatePickerStack p) => p.ValueTextColor, Brand.PrimaryText, BindingMode.OneWay);
        public static readonly BindableProperty IsUnderlineVisibleProperty = BindablePropertyCreator.Create((DatePickerStack p) => p.IsUnderlineVisible, true, BindingMode.OneWay);

        public DatePickerStack()
        {
            InitializeComponent();

            //load dropdown menu data based on date object possibilities
            InitialiseDayDropdown(DayPicker, 31);
            InitialiseMonthDropdown(MonthPicker);
            InitialiseYearDropdown(YearPicker);

            // Pointing each picker's binding context at the control lets bindings declared on the
            // pickers read and write this control's own properties.
            DayPicker.BindingContext = this;
            MonthPicker.BindingContext = this;
            YearPicker.BindingContext = this;
        }
        #region Initialise data objects

        /// <summary>
        /// Builds the list as placeholder, 'Unknown', then 1 to numberOfDays, so it holds
        /// numberOfDays + 2 entries; until a month is chosen, all 31 days are offered.
        /// </summary>
        private static void InitialiseDayDropdown(CustomPicker dayPicker, int numberOfDays)
        {
            dayPicker.Items.Add(CommonResources.DatePickerStackDay);
            dayPicker.Items.Add(CommonResources.DatePickerStackUnknown);
            for (int count = 1; count <= numberOfDays; count++)
            {
                dayPicker.Items.Add(count.ToString());
            }
        }

        /// <summary>
        /// The placeholder takes index 0, so the first month name lands at index 1; Month values
        /// are later passed straight to DateTime.DaysInMonth on that basis.
        /// </summary>
        private static void InitialiseMonthDropdown(CustomPicker monthPicker)
        {
            var localisedDateTimeProvider = DependencyService.GetRequiredService<ILocalisedDateTimeProvider>();

            monthPicker.Items.Add(CommonResources.DatePickerStackMonth); //Add Default "Month"
            var monthNames = localisedDateTimeProvider.GetMonthNames();
            foreach (var monthName in monthNames)
            {
                monthPicker.Items.Add(monthName);
            }
        }

        /// <summary>
        /// Lists 31 years, newest first, below the placeholder: index 1 is the current year and
        /// index 31 is thirty years earlier.
        /// </summary>
        private static void InitialiseYearDropdown(CustomPicker yearPicker)
        {
            yearPicker.Items.Add(CommonResources.DatePickerStackYear);  //add 'year' option to the front
            int currentYear = LocalDateNow.Year;

            //populate years, starting with the current year
            for (int i = currentYear; i >= currentYear - 30; i--)
            {
                yearPicker.Items.Add(i.ToString());
            }
        }
        #endregion Initialise data objects

        #region Event Emitters

        /// <summary>
        /// Resolves the clock and time zone services on every read and returns today's date in the
        /// platform's time zone, which sets the top of the year list and the fallback year for
        /// month lengths.
        /// </summary>
        private static AlviVel.Common.Time.Date LocalDateNow
        {
            get
            {
                var timeNow = DependencyService.GetRequiredService<ITimeNow>();
                var platformTimeZone = DependencyService.GetRequiredService<IPlatformTimeZone>();

                return timeNow.DateNow(platformTimeZone.PlatformTimeZone);
            }
        }

        /// <summary>
        /// Index 0 is the 'Month' placeholder, which has no length, so the day list is left as it
        /// is.
        /// </summary>
        private static void OnMonthChanged(BindableObject bindable, int oldValue, int newValue)
        {
            if (newValue == 0)
                return;

            DatePickerStack datePicker = bindable as DatePickerStack;

            // With no year chosen, the current year stands in, so February offers 28 or 29 days
            // according to the current year.
            var referenceYear = datePicker.YearIndex > 0 ? datePicker.Year : LocalDateNow.Year;
            // Example: day 31 is index 32; switching to a 30-day month gives a limit of index 31,
            // so Day is clamped to index 31, which is day 30.
            var daysInMonth = DateTime.DaysInMonth(referenceYear, newValue);

            //if the current days passes the new number of days in that month, then change days to max value.
            if (datePicker.Day > daysInMonth + 1) //+1 to compensate for the 'Day' string on picker item list
            {
                datePicker.Day = daysInMonth + 1; //+1 to compensate for the 'Day' string on picker item list
            }

            //clear and re-populate dropdown list
            int currentDay = datePicker.Day;

            // Day is read before the list is cleared and reapplied after the rebuild, so the
            // selection survives; batching groups the item changes into one update.
            datePicker.DayPicker.BatchBegin();

            datePicker.DayPicker.Items.Clear();
            InitialiseDayDropdown(datePicker.DayPicker, daysInMonth);

            datePicker.DayPicker.BatchCommit();
            datePicker.DayPicker.SelectedIndex = currentDay;
        }

        /// <summary>
        /// Keeps YearIndex in step with Year, and a year of 0 or one missing from the list maps to
        /// placeholder index 0. When YearIndex actually changes, OnYearIndexChanged writes back the
        /// year read from the list, which for a listed year equals newValue, so the exchange ends
        /// there.
        /// </summary>
        private static void OnYearChanged(BindableObject bindable, int oldValue, int newValue)
        {
            DatePickerStack datePicker = bindable as DatePickerStack;

            var yearIndex = datePicker.YearPicker.Items.IndexOf(newValue.ToString());
            datePicker.YearIndex = yearIndex >= 0 ? yearIndex : 0;

            var selectedMonth = datePicker.Month;

            //if Feb is already selected
            if (selectedMonth == 2 && newValue > 0) //feb
            {
                // Only February's length depends on the year, so other months keep their day list.
                // For example, moving from a leap year to a common year drops the limit from index
                // 30 to 29, turning day 29 into day 28.
                var daysInMonth = DateTime.DaysInMonth(newValue, selectedMonth);

                //if the current days passes the new number of days in that month, then change days to max value.
                if (datePicker.Day > daysInMonth + 1) //+1 to compensate for the 'Day' string on picker item list
                {
                    datePicker.Day = daysInMonth + 1; //+1 to compensate for the 'Day' string on picker item list
                }

                //clear and re-populate dropdown list
                int currentDay = datePicker.Day;

                datePicker.DayPicker.BatchBegin();

                datePicker.DayPicker.Items.Clear();
                InitialiseDayDropdown(datePicker.DayPicker, daysInMonth);

                datePicker.DayPicker.BatchCommit();
                datePicker.DayPicker.SelectedIndex = currentDay;
            }
        }

        private static void OnYearIndexChanged(BindableObject bindable, int oldValue, int newValue)
        {
            DatePickerStack datePicker = bindable as DatePickerStack;
            // Index 0 is the placeholder, so "0" is parsed and Year becomes 0; any other index
            // yields the year shown at that position.
            var stringValue = newValue > 0 ? datePicker.YearPicker.Items[newValue] : "0";
            if (int.TryParse(stringValue, out var year))
            {
                datePicker.Year = year;
            }
        }

        #endregion Event Emitters

        #region Accessors

        public int Day
        {
            get => (int)GetValue(DayProperty);
            set => SetValue(DayProperty, value);
        }

        public int Month
        {
            get => (int)GetValue(MonthProperty);
            set => SetValue(MonthProperty, value);
        }

        public int Year
        {
            get => (int)GetValue(YearProperty);
            set => SetValue(YearProperty, value);
        }

        public int YearIndex
        {
            get => (int)GetValue(YearIndexProperty);
            set => SetValue(YearIndexProperty, value);
        }

        public Color ValueTextColor
        {
            get => (Color)GetValue(ValueTextColorProperty);
            set => SetValue(ValueTextColorProperty, value);
        }

        public bool IsUnderlineVisible
        {
            get => (bool)GetValue(IsUnderlineVisibleProperty);
            set => SetValue(IsUnderlineVisibleProperty, value);
        }
        #endregion Accessors
    }
}
