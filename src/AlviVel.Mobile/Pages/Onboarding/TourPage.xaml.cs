/*
 * Runs an onboarding tour carousel: the constructor sizes the page indicator to the carousel's
 * item count, the next button steps one slide forward and wraps after the last, and the done
 * button runs the page model's continue command.
 */
using System;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.PageModels.Onboarding;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TourPage : AlviVelBasePage<TourPageModel>
    {
        private DateTime _lastClick = DateTime.MinValue;

        public TourPage()
        {
            InitializeComponent();
            HasFullScreenOverlay = false;
            PageIndicatorView.IndicatorTotal = TourCarouselView.ItemsSource.Count;
        }

        private void OnNextClicked(object sender, EventArgs e)
        {
            var nowTime = DateTime.UtcNow;
            // Ignores taps within 200 ms of the last accepted one; the MinValue start lets the
            // first tap through.
            if (_lastClick.AddMilliseconds(200) > nowTime) { return; }
            _lastClick = nowTime;

            // With three items, index 2 wraps back to 0.
            if (TourCarouselView.SelectedIndex < (TourCarouselView.ItemsSource.Count - 1))
            {
                TourCarouselView.SelectedIndex += 1;
            }
            else
            {
                TourCarouselView.SelectedIndex = 0;
            }
        }

        private void OnDoneClicked(object sender, EventArgs e)
        {
            this.GetPageModel().ContinueCommand.Execute(null);
        }
    }
}
