/*
 * Builds, in code, a vertical stack showing one day's activity, with each label bound by property
 * name to whatever object is the view's binding context. The stack holds, in order, the heading,
 * the active-against-goal total, the motivation line, a five-row grid of minutes per activity kind
 * and an ActivityDetailView. UseLargeHeading changes only the heading's font size. It does so
 * through UpdateHeading, which runs once in the constructor and again on every change of the
 * property.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Activity
{
    /// <summary>
    /// A day's activity from an activity day view source: the heading, the active minutes
    /// against the goal, the motivation line, the minutes of each kind of activity, and the
    /// calories and distance.
    /// </summary>
    public class ActivityDayView : ContentView
    {
        /// <summary>
        /// The change callback reaches _heading, which the constructor creates before any value can
        /// be set on the property.
        /// </summary>
        public static readonly BindableProperty UseLargeHeadingProperty = BindableProperty.Create(
            nameof(UseLargeHeading), typeof(bool), typeof(ActivityDayView), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ActivityDayView)bindable).UpdateHeading());

        private readonly CustomLabel _heading;

        public ActivityDayView()
        {
            _heading = new CustomLabel { FontFamily = Brand.UbuntuBold, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center };
            _heading.SetBinding(Label.TextProperty, "ActivityHeading");

            var total = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center };
            // Joins two bound values, so a context with TotalActivityMins 45 and GoalActivityMins
            // 60 shows "45 / 60 " followed by the minutes unit text.
            total.SetBinding(Label.TextProperty, new MultiBinding
            {
                Bindings = { new Binding("TotalActivityMins"), new Binding("GoalActivityMins") },
                StringFormat = "{0} / {1} " + CommonResources.UnitsMins
            });

            var motivation = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center };
            motivation.SetBinding(Label.TextProperty, "Motivation");

            var breakdown = new Grid { ColumnSpacing = 5, RowSpacing = 2 };
            AddRow(breakdown, 0, SummaryResources.ActivityWalking, "WalkingMins");
            AddRow(breakdown, 1, SummaryResources.ActivityRunning, "RunningMins");
            AddRow(breakdown, 2, SummaryResources.ActivityPlaying, "PlayingMins");
            AddRow(breakdown, 3, SummaryResources.ActivityPottering, "PotteringMins");
            AddRow(breakdown, 4, SummaryResources.ActivityResting, "RestingMins");

            Content = new StackLayout
            {
                Spacing = 10,
                Children = { _heading, total, motivation, breakdown, new ActivityDetailView() }
            };
            // Needed because the default value of false never fires the change callback, so
            // without this call the heading would not get its 16 size.
            UpdateHeading();
        }

        public bool UseLargeHeading
        {
            get => (bool)GetValue(UseLargeHeadingProperty);
            set => SetValue(UseLargeHeadingProperty, value);
        }

        /// <summary>
        /// Puts the activity name in column 0 and its bound minutes, right-aligned, in column 1 of
        /// the given row; the constructor fills rows 0 to 4.
        /// </summary>
        private static void AddRow(Grid grid, int row, string name, string minutesPath)
        {
            var nameLabel = new CustomLabel { Text = name, FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText };
            var minutesLabel = new CustomLabel { FontFamily = Brand.UbuntuBold, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.End };
            minutesLabel.SetBinding(Label.TextProperty, new Binding(minutesPath, stringFormat: "{0} " + CommonResources.UnitsMins));
            grid.Children.Add(nameLabel, 0, row);
            grid.Children.Add(minutesLabel, 1, row);
        }

        private void UpdateHeading()
        {
            // 22 when large, 16 otherwise, so setting the property back to false shrinks the
            // heading again.
            _heading.FontSize = UseLargeHeading ? 22d : 16d;
        }
    }
}
