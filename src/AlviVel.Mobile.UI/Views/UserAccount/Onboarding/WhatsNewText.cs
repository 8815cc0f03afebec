/*
 * Shows a centred title above centred body text for one tour page, both in the reversed text
 * colour. The constructor binds each label to TitleText or ContentText with this view as the
 * binding source, so setting either property updates its label directly. The 30-unit side padding
 * keeps both lines away from the edges.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.UserAccount.Onboarding
{
    /// <summary>
    /// The title and text of one page of the "what's new" tour.
    /// </summary>
    public class WhatsNewText : ContentView
    {
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(
            nameof(TitleText), typeof(string), typeof(WhatsNewText), null);

        public static readonly BindableProperty ContentTextProperty = BindableProperty.Create(
            nameof(ContentText), typeof(string), typeof(WhatsNewText), null);

        public WhatsNewText()
        {
            // FontSize 22 is set only on the title, so the body label keeps whatever size
            // CustomLabel gives it.
            var title = new CustomLabel { FontFamily = Brand.UbuntuBold, FontSize = 22, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            title.SetBinding(Label.TextProperty, new Binding(nameof(TitleText), source: this));

            var content = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            content.SetBinding(Label.TextProperty, new Binding(nameof(ContentText), source: this));

            // Spacing 15 separates the title from the body.
            Content = new StackLayout { Spacing = 15, Padding = new Thickness(30, 0), Children = { title, content } };
        }

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string ContentText
        {
            get => (string)GetValue(ContentTextProperty);
            set => SetValue(ContentTextProperty, value);
        }
    }
}
