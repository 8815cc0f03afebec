/*
 * Builds the purchase-button template: each button takes its data item as both subscription option
 * and command parameter, and gets its two styles by key from this view's ancestors or the
 * application resources.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life
{
    public partial class JoinNowView : ContentView
    {
        private DataTemplate CreatePurchaseButtonTemplate()
        {
            return new DataTemplate(() =>
            {
                var button = new InAppPurchaseButton();
                button.SetBinding(InAppPurchaseButton.SubscriptionOptionProperty, ".");
                // The cast throws if the resource under this key is not a Style.
                button.Style = (Style)this.FindStaticResource("ButtonPrimaryWhite");
                button.SecondaryStyle = (Style)this.FindStaticResource("ButtonSecondaryWhite");
                button.SetBinding(InAppPurchaseButton.IsSecondaryOptionProperty, "IsSecondaryOption");
                button.SetBinding(Button.CommandProperty, "MakePurchaseCommand");
                button.SetBinding(Button.CommandParameterProperty, ".");
                return button;
            });
        }

        private object FindStaticResource(string key)
        {
            Element element = this;
            // Walks up from this view through its parents, so the nearest dictionary holding the
            // key wins over outer ones and the application's.
            while (element != null)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                element = element.Parent;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            // Reached only when no ancestor or application resource has the key.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
