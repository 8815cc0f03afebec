/*
 * A horizontal row of dot images, one per page, with the dot at IndicatorSelected drawn larger and
 * orange. A change to either bindable property clears every child and rebuilds the whole row from
 * the current total and selection.
 */
using System.Linq;
using MR.Gestures;
using Xamarin.Forms;
using Image = Xamarin.Forms.Image;
using StackLayout = MR.Gestures.StackLayout;

namespace AlviVel.Mobile.Views
{
    public class PageIndicatorView : StackLayout
    {
        #region Total Property
        /// <summary>
        /// The default of 0 means no dots until a total is bound. This uses the generic Create
        /// overload, which picks the property through an expression.
        /// </summary>
        public static readonly BindableProperty IndicatorTotalProperty = BindableProperty.Create<PageIndicatorView, int>(p => p.IndicatorTotal, 0, BindingMode.OneWay, null, OnIndicatorTotalChanged);

        private static void OnIndicatorTotalChanged(BindableObject bindable, int oldValue, int newValue)
        {
            var instance = (PageIndicatorView)bindable;
            // The property already holds newValue at this point, so this assignment only repeats
            // it before the redraw.
            instance.IndicatorTotal = newValue;
            instance.DrawDots(true);
        }

        public int IndicatorTotal
        {
            get => (int)GetValue(IndicatorTotalProperty);
            set => SetValue(IndicatorTotalProperty, value);
        }
        #endregion

        #region Selected Property
        public static readonly BindableProperty IndicatorSelectedProperty = BindableProperty.Create<PageIndicatorView, int>(p => p.IndicatorSelected, 0, BindingMode.OneWay, null, OnIndicatorSelectedChanged);

        private static void OnIndicatorSelectedChanged(BindableObject bindable, int oldValue, int newValue)
        {
            var instance = (PageIndicatorView)bindable;
            instance.IndicatorSelected = newValue;
            instance.DrawDots(true);
        }

        public int IndicatorSelected
        {
            get => (int)GetValue(IndicatorSelectedProperty);
            set => SetValue(IndicatorSelectedProperty, value);
        }
        #endregion

        public PageIndicatorView()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 10;
            Margin = new Thickness(0);
            Padding = new Thickness(0);
            // At construction IndicatorTotal is still 0, so this adds nothing and needs no
            // clearing.
            DrawDots(false);
        }

        public void DrawDots(bool clearFirst)
        {
            if (clearFirst)
            {
                // ToList takes a copy, so removing children does not change the collection being
                // enumerated.
                foreach (var view in Children.ToList())
                {
                    Children.Remove(view);
                }
            }

            // A zero or negative total leaves the row empty.
            if (IndicatorTotal > 0)
            {
                for (var i = 0; i < IndicatorTotal; i++)
                {
                    Children.Add(BuildIndicatorImage(i));
                }
            }
        }

        private Image BuildIndicatorImage(int i)
        {
            // For a total of 3 with selection 1, dots 0 and 2 are grey at 8x8 and dot 1 is orange
            // at 10x10. A selection outside 0 to total minus 1 leaves every dot grey.
            var selected = i == IndicatorSelected;
            return new Image
            {
                WidthRequest = selected ? 10 : 8,
                HeightRequest = selected ? 10 : 8,
                Source = selected ? "Tour/tourOrangeDot.png" : "Tour/tourGreyDot.png",
                AutomationId = $"PageIndicatorImage{i}"
            };
        }
    }
}
