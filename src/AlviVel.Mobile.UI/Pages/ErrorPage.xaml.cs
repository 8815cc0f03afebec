/*
 * An error screen built in code and bound to an ErrorPageModel. It stacks an image, a message
 * label and a Continue button, centred on a dark orange background. The message text and the
 * button's visibility come from the page model by property name. Tapping the button's frame pops
 * the current modal through IModalService, and any failure of that pop is ignored.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Services.Pages;

namespace AlviVel.Mobile.UI.Pages
{
    public class ErrorPage : ContentPage, IBasePage<ErrorPageModel>
    {
        public ErrorPage()
        {
            BackgroundColor = Brand.DarkOrange;

            var dog = new Image()
            {
                Source = "Patch/patchPuzzled.png",
                WidthRequest = 200,
                HorizontalOptions = LayoutOptions.Center,
                Margin = 15,
            };

            var description = new CustomLabel()
            {
                AutomationId = "errorDescription",
                TextColor = Color.White,
                FontSize = 19,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = Brand.UbuntuRegular,
            };
            // Binds by property name against the BindingContext, so the text follows
            // ErrorPageModel.ErrorMessage.
            description.SetBinding(Label.TextProperty, nameof(ErrorPageModel.ErrorMessage));

            var closeButton = new Label()
            {
                AutomationId = "errorCloseButton",
                Style = Application.Current.Resources["outlineButtonFrameLabel"] as Style,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Text = CommonResources.NavigationContinue
            };
            // The Continue label's visibility follows ShowModal.
            closeButton.SetBinding(IsVisibleProperty, nameof(ErrorPageModel.ShowModal));

            var closeButtonFrame = new Frame()
            {
                Style = Application.Current.Resources["outlineButtonFrame"] as Style,
                Margin = new Thickness(0, 50, 0, 20)
            };
            closeButtonFrame.Content = closeButton;
            var closeTapGestureRec = new TapGestureRecognizer();
            // IModalService is resolved when the tap happens, not when the page is built, and Pop
            // is awaited with the argument true.
            closeTapGestureRec.Tapped += async (sender, e) =>
            {
                var modalService = StaticServiceProvider.GetRequiredService<IModalService>();

                try
                {
                    await modalService.Pop(true);
                }
                catch
                {
                    // We might not have cached a modal page, ignore it
                }
            };
            closeButtonFrame.GestureRecognizers.Add(closeTapGestureRec);

            var stack = new StackLayout()
            {
                Padding = 30,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children = { dog, description, closeButtonFrame }
            };

            this.Content = stack;
        }
    }
}
