/*
 * Builds in code the view for one subscription change option. The view is a purchase button bound
 * to the option and to its purchase command, and the button is disabled while the option's
 * IsDisabled is true. Below the button, a small label shows why the option is disabled. The page
 * passes itself as the only parent, so style and converter keys are looked up first in the page's
 * own resources and then in the application's. This matches how a XAML StaticResource would
 * resolve them.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Subscription
{
    public partial class ManageSubscriptionPage : AlviVelBasePage<global::AlviVel.Mobile.UI.PageModels.Subscription.ManageSubscriptionPageModel>
    {
        private object CreateSubscriptionChangeOptionView()
        {
            return new SubscriptionOptionTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
        }

        private sealed class SubscriptionOptionTemplate
        {
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout();

                var purchaseButton = new InAppPurchaseButton();
                // Path "." binds to the binding context itself, so the button receives the whole
                // option object, and the same option becomes the command parameter below.
                purchaseButton.SetBinding(InAppPurchaseButton.SubscriptionOptionProperty, ".");
                purchaseButton.Style = (Style)FindResource("ButtonPrimaryWhite");
                purchaseButton.SetBinding(Button.CommandProperty, "MakePurchaseCommand");
                purchaseButton.SetBinding(Button.CommandParameterProperty, ".");
                var invertBooleanConverter = (IValueConverter)FindResource("InvertBooleanConverter");
                purchaseButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsDisabled", converter: invertBooleanConverter));
                layout.Children.Add(purchaseButton);

                var reasonLabel = new CustomLabel();
                reasonLabel.SetBinding(Label.TextProperty, "ReasonForBeingDisabled");
                reasonLabel.HeightRequest = 18d;
                reasonLabel.Style = (Style)FindResource("ModalBodyTextSmall");
                layout.Children.Add(reasonLabel);

                return layout;
            }

            /// <summary>
            /// Parents are searched in array order before the application resources. With no match
            /// anywhere it throws instead of returning null, so a misspelled key fails when the
            /// view is built.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var elementValue))
                            return elementValue;

                        if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
                            return dictionaryValue;
                    }
                }

                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
