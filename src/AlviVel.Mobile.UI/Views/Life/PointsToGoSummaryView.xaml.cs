/*
 * Keeps a list of format arguments in step with two bindable inputs, the remaining points and a
 * tier name. Setting RemainingPoints or TierName, in either order, runs AdjustArgs. It reads both
 * current values and assigns a fresh FormatStringArgs list, which a binding can pass on to
 * formatted text.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.Controls.SegmentedLabel;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointsToGoSummaryView : ContentView
    {
        public PointsToGoSummaryView()
        {
            InitializeComponent();
        }


        public int RemainingPoints
        {
            get => (int) GetValue(RemainingPointsProperty);
            set => SetValue(RemainingPointsProperty, value);
        }

        public string TierName
        {
            get => (string) GetValue(TierNameProperty);
            set => SetValue(TierNameProperty, value);
        }



        public List<object> FormatStringArgs
        {
            get => (List<object>) GetValue(FormatStringArgsProperty);
            set => SetValue(FormatStringArgsProperty, value);
        }


        /// <summary>
        /// The resource text is read once, when the type is first used, and is shared by every
        /// instance.
        /// </summary>
        private static readonly string UnformattedText = DogsResources.PointsRemainingForNextTier;

        public static readonly BindableProperty RemainingPointsProperty =
            BindableProperty.Create("RemainingPoints", typeof(int), typeof(PointsToGoSummaryView), null,
                BindingMode.OneWay,
                propertyChanged: AdjustArgs);

        public static readonly BindableProperty TierNameProperty =
            BindableProperty.Create("TierName", typeof(string), typeof(PointsToGoSummaryView), null,
                BindingMode.OneWay, propertyChanged: AdjustArgs);


        /// <summary>
        /// Builds a new list instead of editing the old one, so SetValue sees a different reference
        /// and raises a change for FormatStringArgs. For example, RemainingPoints 250 and TierName
        /// "Gold" give [250, "Gold"]. Until TierName is set, the second entry is null.
        /// </summary>
        private static void AdjustArgs(BindableObject bindable, object oldvalue, object newvalue)
        {
            var targetView = (PointsToGoSummaryView) bindable;
            targetView.FormatStringArgs = new List<object>
            {
                targetView.RemainingPoints,
                targetView.TierName
            };
        }


        public static BindableProperty FormatStringArgsProperty =
            BindablePropertyCreator.Create((PointsToGoSummaryView self) => self.FormatStringArgs);
    }
}
