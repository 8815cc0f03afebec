/*
 * Declares a ring view whose whole look is set through five bindable properties, each read and
 * written by a matching CLR property, so XAML styles and data bindings can drive the arc and
 * colours that the platform renderer paints.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A ring showing progress towards the activity goal, which the platform renderer draws: a
    /// background ring and, over it, an arc of Progress degrees in FillColor.
    /// </summary>
    public class ActivityGoalView : View
    {
        /// <summary>
        /// Defaults to 0, so a new ring shows no arc until a value is set; nothing here clamps it,
        /// so values past 360 or below zero reach the renderer as set.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(
            nameof(Progress), typeof(double), typeof(ActivityGoalView), 0d);

        /// <summary>
        /// The ring and the arc each have their own width, both 20 by default, so the arc can be
        /// drawn wider or narrower than the ring beneath it.
        /// </summary>
        public static readonly BindableProperty BackgroundLineWidthProperty = BindableProperty.Create(
            nameof(BackgroundLineWidth), typeof(double), typeof(ActivityGoalView), 20d);

        public static readonly BindableProperty ForegroundLineWidthProperty = BindableProperty.Create(
            nameof(ForegroundLineWidth), typeof(double), typeof(ActivityGoalView), 20d);

        public static readonly BindableProperty FillColorProperty = BindableProperty.Create(
            nameof(FillColor), typeof(Color), typeof(ActivityGoalView), Color.Black);

        public static readonly BindableProperty BackgroundRingColourProperty = BindableProperty.Create(
            nameof(BackgroundRingColour), typeof(Color), typeof(ActivityGoalView), Color.LightGray);

        /// <summary>
        /// The arc's sweep in degrees; 360 is a full ring.
        /// </summary>
        public double Progress
        {
            // Goes through the bindable store rather than a field, so a binding on
            // ProgressProperty and this setter change the same value.
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public double BackgroundLineWidth
        {
            get => (double)GetValue(BackgroundLineWidthProperty);
            set => SetValue(BackgroundLineWidthProperty, value);
        }

        public double ForegroundLineWidth
        {
            get => (double)GetValue(ForegroundLineWidthProperty);
            set => SetValue(ForegroundLineWidthProperty, value);
        }

        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        public Color BackgroundRingColour
        {
            get => (Color)GetValue(BackgroundRingColourProperty);
            set => SetValue(BackgroundRingColourProperty, value);
        }
    }
}
