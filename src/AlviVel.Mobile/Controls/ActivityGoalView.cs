/*
 * Declares a view that holds the settings for an activity-goal display as four bindable
 * properties: a progress value, background and foreground line widths, and a fill colour. The
 * class draws nothing itself. Each CLR property only reads or writes its bindable property, so the
 * values can be set in XAML or bound from a view model.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class ActivityGoalView : View
    {
        /// <summary>
        /// Defaults to 0. Nothing here clamps the value, so any double that is set, negative or
        /// large, is stored as given.
        /// </summary>
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create<ActivityGoalView, double>(
                p => p.Progress, 0);

        /// <summary>
        /// Both line widths default to 20 and are set independently of each other.
        /// </summary>
        public static readonly BindableProperty BackgroundLineWidthProperty =
            BindableProperty.Create<ActivityGoalView, double>(
                p => p.BackgroundLineWidth, 20);

        public static readonly BindableProperty ForegroundLineWidthProperty =
            BindableProperty.Create<ActivityGoalView, double>(
                p => p.ForegroundLineWidth, 20);

        /// <summary>
        /// Defaults to black when no colour is set.
        /// </summary>
        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create<ActivityGoalView, Color>(
                p => p.FillColor, Color.Black);

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public double BackgroundLineWidth
        {
            get =>
                (double) GetValue(BackgroundLineWidthProperty);
            set => SetValue(BackgroundLineWidthProperty, value);
        }

        public double ForegroundLineWidth
        {
            get =>
                (double) GetValue(ForegroundLineWidthProperty);
            set => SetValue(ForegroundLineWidthProperty, value);
        }

        public Color FillColor
        {
            get =>
                (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }
    }
}
