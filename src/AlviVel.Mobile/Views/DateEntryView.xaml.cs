/*
 * Shows a date as three pickers for day, month and year, each with a header item at index 0, and
 * keeps them consistent. Day is used as an index into the day picker. Month is used directly as
 * the month number, and 0 matches the month header. Year holds the actual year and YearIndex its
 * position in the year picker, and each change handler updates the other. Changing the month, or
 * the year while February is selected, rebuilds the day list to the right length and clamps the
 * selected day. Focusing any picker clears ErrorMessage.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Utilities;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Views
{
    public partial class DateEntryView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create<DateEntryView, string>(
            p => p.Title,
            "",
            BindingMode.OneWay);

        /// <summary>
        /// Not a day number but a day-picker index: 0 is the header, 1 is the unknown entry, and
        /// day d sits at index d+1.
        /// </summary>
        public static readonly BindableProperty DayProperty = BindableProperty.Create<DateEntryView, int>(
            p => p.Day,
            0,
            BindingMode.TwoWay); 

        public static readonly BindableProperty MonthProperty = BindableProperty.Create<DateEntryView, int>(
            p => p.Month,
            0,
            BindingMode.TwoWay,
            propertyChanged: OnMonthChanged);

        public static readonly BindableProperty YearProperty = BindableProperty.Create<DateEntryView, int>(
            p => p.Year,
            0,
            BindingMode.TwoWay,
            propertyChanged: OnYearChanged);

        /// <summary>
        /// Position in the year picker, where 0 is the header and 1 is the current year.
        /// </summary>
        public static readonly BindableProperty YearIndexProperty = BindableProperty.Create<DateEntryView, int>(
            p => p.YearIndex,
            0,
            BindingMode.TwoWay,
            propertyChanged: OnYearIndexChanged);

        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create<EntryView, string>(
            p => p.ErrorMessage,
            "",
            BindingMode.TwoWay);
        
        public DateEntryView()
        {
            InitializeComponent();

            // Starts with 31 days so any day can be picked before a month is chosen;
            // OnMonthChanged resizes the list later.
            InitialiseDayDropdown(DayPicker, 31);

            InitialiseMonthDropdown(MonthPicker);

            InitialiseYearDropdown(YearPicker);


            var titleFontSize = TitleLabel.FontSize;
            // The title and validation labels both use 70% of the title label's original size.
            TitleLabel.FontSize = titleFontSize * 0.7;

            TitleLabel.TranslationY = 2;
            // All three pickers are shifted down by 10 on Android and left in place elsewhere.
            MonthPicker.TranslationY = YearPicker.TranslationY = DayPicker.TranslationY = PlatformHelper.IsAndroid ? 10 : 0;
            ValidationTitleLabel.FontSize = titleFontSize * 0.7;

            DayPicker.Focused += (sender, e) => { ErrorMessage = "";  };
            MonthPicker.Focused += (sender, e) => { ErrorMessage = "";  };
            YearPicker.Focused += (sender, e) => { ErrorMessage = "";  };

            //In some cases, this sets off a layout recalculaltion but not in all cases (seems weird), so we need to explicitly set BindingContext values (below) to fire bindings
            TitleLabel.BindingContext = this;
            DayPicker.BindingContext = this;
            MonthPicker.BindingContext = this;
            YearPicker.BindingContext = this;
            ValidationTitleLabel.BindingContext = this;
        }

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public int Day
        {
            get { return (int)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); } 
        }

        public int Month
        {
            get
            {
                return (int)GetValue(MonthProperty);
            }
            set
            {
                SetValue(MonthProperty, value);
                
            }
        }


        private static void OnMonthChanged(BindableObject bindable, int oldValue, int newValue)
        {
            if (newValue == 0)
            {
                // Ignore Month header dropdown
                return;
            }
            // With no year chosen (YearIndex 0) the current year decides February's length, so
            // February has 28 days in a non-leap year.
            var dateEntryView = bindable as DateEntryView;
            //if 30 or 31 day month, update the Day dropdown items
            var daysInMonth = DateTime.DaysInMonth(dateEntryView.YearIndex > 0 ? dateEntryView.Year : LocalDateNow.Year, newValue);

            //if the day is greater than days updated days in month
            if (dateEntryView.Day > daysInMonth + 1)
            {
                // Day index daysInMonth+1 is the last day. For example, day 31 is index 32;
                // switching to April gives 30 days, 32 > 31, so Day becomes 31, which is day 30.
                dateEntryView.Day = daysInMonth + 1;
            }

            // Read before the items are cleared, so the rebuild cannot alter the index that is
            // restored afterwards.
            var currentDay = dateEntryView.Day;
            // Clearing and refilling happen between BatchBegin and BatchCommit, so they are
            // applied as one update.
            dateEntryView.DayPicker.BatchBegin();
            dateEntryView.DayPicker.Items.Clear();
            InitialiseDayDropdown(dateEntryView.DayPicker, daysInMonth);
            dateEntryView.DayPicker.BatchCommit();
            dateEntryView.DayPicker.SelectedIndex = currentDay;
        }

        public int Year
        {
            get { return (int)GetValue(YearProperty); }
            set
            {
                SetValue(YearProperty, value);

            }
        }

        private static void OnYearChanged(BindableObject bindable, int oldValue, int newValue)
        {
            var dateEntryView = bindable as DateEntryView;
            //get index from the string
            var index = dateEntryView.YearPicker.Items.IndexOf(newValue.ToString());
            // A year not in the list, including 0, maps to the header index 0.
            dateEntryView.YearIndex = index >= 0 ? index : 0;

            var currentMonth = dateEntryView.Month;
            //Only update days to account for leap year if February is selected
            if (currentMonth == 2 && newValue > 0)
            {
                // Only February depends on the year. For example, 2024 gives 29 days but 2023
                // gives 28, so index 30 (day 29) is clamped to index 29 (day 28).
                var daysInMonth = DateTime.DaysInMonth(newValue, currentMonth);

                if (dateEntryView.Day > daysInMonth + 1)
                {
                    //account for zero-based list index
                    dateEntryView.Day = daysInMonth + 1;
                }

                // Read after clamping and before the clear so the rebuilt list is reselected at a
                // valid index.
                var currentDay = dateEntryView.Day;
                dateEntryView.DayPicker.BatchBegin();
                dateEntryView.DayPicker.Items.Clear();
                InitialiseDayDropdown(dateEntryView.DayPicker, daysInMonth);
                dateEntryView.DayPicker.BatchCommit();
                dateEntryView.DayPicker.SelectedIndex = currentDay;
            }

        }

        public int YearIndex
        {
            get { return (int)GetValue(YearIndexProperty); }
            set
            {
                SetValue(YearIndexProperty, value);

            }
        }

        private static void OnYearIndexChanged(BindableObject bindable, int oldValue, int newValue)
        {
            var dateEntryView = bindable as DateEntryView;
            int year = 0;
            // Index 0 parses "0", so choosing the year header resets Year to 0. Setting Year maps
            // back to this same index, so the two handlers do not keep triggering each other.
            if (Int32.TryParse(newValue > 0 ? dateEntryView.YearPicker.Items[newValue] : "0", out year))
            {
                dateEntryView.Year = year;
            }
        }
                

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        /// <summary>
        /// Builds the header and unknown entries first, then days 1 to numberOfDays at indexes 2 to
        /// numberOfDays+1.
        /// </summary>
        private static void InitialiseDayDropdown(CustomPicker DayPicker, int numberOfDays)
        {
            DayPicker.Items.Add(CommonResources.DateEntryViewDay);
            DayPicker.Items.Add(CommonResources.DateEntryViewUnknown);

            for (var i = 1; i <= numberOfDays; i++)
            {
                DayPicker.Items.Add(i.ToString());
            }
        }

        private static void InitialiseMonthDropdown(CustomPicker monthPicker)
        {
            monthPicker.Items.Add(CommonResources.DateEntryViewMonth);

            // The provider's month names fill indexes 1 onward, so their order decides which month
            // number each index means.
            var dateTimeProvider = AlviVelIoC.Resolve<ILocalisedDateTimeProvider>();

            foreach (var monthName in dateTimeProvider.GetMonthNames())
            {
                monthPicker.Items.Add(monthName);
            }
        }

        private static void InitialiseYearDropdown(CustomPicker yearPicker)
        {
            yearPicker.Items.Add(CommonResources.DateEntryViewYear);

            int currentYear = LocalDateNow.Year;

            // Lists the current year first, then back 30 years, giving 31 year entries.
            for (var year = currentYear; year >= currentYear - 30; year--)
            {
                yearPicker.Items.Add(year.ToString());
            }
        }

        private static Date LocalDateNow
        {
            // Resolves both services on every read and returns today's date in the platform time
            // zone.
            get
            {
                var timeNow = AlviVelIoC.Resolve<ITimeNow>();
                var platformTimeZone = AlviVelIoC.Resolve<IPlatformTimeZone>();
                return timeNow.DateNow(platformTimeZone.PlatformTimeZone);
            }
        }
    }
}
