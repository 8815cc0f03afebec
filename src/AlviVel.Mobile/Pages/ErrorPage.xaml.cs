/*
 * Builds an error screen in code on the brand dark-orange background, with an image, a centered
 * bold label bound to the page model's ErrorMessage, and a framed Continue label whose visibility
 * is bound to ShowModal. Tapping the frame pops this page as a modal through the Xamvvm factory.
 * Bindings resolve against whatever BindingContext the page is given, and are expected to match an
 * ErrorPageModel.
 */
using System;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.PageModels;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages
{
    public class ErrorPage : ContentPage, IBasePage<ErrorPageModel>
    {

        public ErrorPage()
        {
            BackgroundColor = Theme.Brand.DarkOrange;

#pragma warning disable CS0618 // Type or member is obsolete

            var img = new Image
            {
                Source = "Patch/patchPuzzled.png",
                WidthRequest = 200,
                HorizontalOptions = LayoutOptions.Center,
                Margin = 15
            };

            var lbl = new CustomLabel
            {
                AutomationId = "errorDescription",
                FontFamily = Theme.Brand.OpenSansRegular,
                TextColor = Color.White,
                FontSize = 19,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            // Only the property name is given, so the path is resolved against the BindingContext
            // at run time, and the label stays empty until that context is set.
            lbl.SetBinding(Label.TextProperty, nameof(ErrorPageModel.ErrorMessage));

            var lblContinue = new Label
            {
                AutomationId = "errorCloseButton",
                Style = Application.Current.Resources["outlineButtonFrameLabel"] as Style,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Text = AlviVel.Mobile.Resources.CommonResources.NavigationContinue,
            };

            // When ShowModal is false, only the Continue text is hidden. The frame and its tap
            // recognizer stay in the layout and can still be tapped.
            lblContinue.SetBinding(IsVisibleProperty, nameof(ErrorPageModel.ShowModal));

            var btnFrame = new Frame
            {
                Style = Application.Current.Resources["outlineButtonFrame"] as Style,
                Margin = new Thickness(0, 50, 0, 20),
                Content = lblContinue
            };

            var frameTapGestureRecognizer = new TapGestureRecognizer();
            frameTapGestureRecognizer.Tapped += async (sender, e) =>
            {
                // Any exception from the pop is discarded, so a failed tap leaves the page in
                // place without crashing.
                try { await XamvvmCore.CurrentFactory.PopModalPageAsync<ErrorPageModel>(this, true); }
                catch { }
            };

            btnFrame.GestureRecognizers.Add(frameTapGestureRecognizer);

            var stackLayout = new StackLayout
            {
                Padding = 30,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    img,
                    lbl,
                    btnFrame
                }
            };

            Content = stackLayout;
#pragma warning restore CS0618 // Type or member is obsolete
        }

        async void ckd(object sender, EventArgs e)
        {
            try { await XamvvmCore.CurrentFactory.PopModalPageAsync<ErrorPageModel>(this, true); }
            catch { }
        }

    }
}
