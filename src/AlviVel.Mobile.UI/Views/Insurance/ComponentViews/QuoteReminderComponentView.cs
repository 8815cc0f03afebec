/*
 * Shows the quote reminder inside a padded panel: a comparison table of the calculated payments
 * and two small disclaimer texts beneath it, all bound one-way to properties of the inherited
 * binding context.
 */
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Layout;
using AlviVel.Mobile.UI.Views.ProfilePage.Modals;
using Xamarin.Forms;
using SegmentedLabelControl = AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentedLabel;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    /// <summary>
    /// The insurance step that reminds the user of the quote: the payments table and the
    /// disclaimers under it, bound to a quote reminder view model.
    /// </summary>
    public class QuoteReminderComponentView : InsuranceComponentContentBaseView
    {
        public QuoteReminderComponentView()
        {
            var payments = new ComparisonTable { AutomationId = "QuoteReminderPayments" };
            // The table's items come from CalculatedPayments on the binding context; how each item
            // is drawn is left to the table.
            payments.SetBinding(ComparisonTable.ItemsSourceProperty, "CalculatedPayments");

            var taxDisclaimer = new SegmentedLabelControl { FontFamily = Brand.UbuntuRegular, FontSize = 12, TextColor = TextColours.NormalText };
            taxDisclaimer.SetBinding(SegmentedLabelControl.SegmentedStringProperty, "PremiumTaxDisclaimer");

            var paymentsDisclaimer = new SegmentedLabelControl { FontFamily = Brand.UbuntuRegular, FontSize = 12, TextColor = TextColours.NormalText, AutomationId = "QuoteReminderPaymentsDisclaimer" };
            paymentsDisclaimer.SetBinding(SegmentedLabelControl.SegmentedStringProperty, "PaymentsDisclaimer");

            // The margin insets the panel 15 units from each side, as the Direct Debit step's
            // padding does, while the padding spaces the contents inside the panel.
            Content = new PanelLayout
            {
                Margin = new Thickness(15, 0),
                Padding = new Thickness(20),
                Content = new StackLayout { Spacing = 15, Children = { payments, taxDisclaimer, paymentsDisclaimer } }
            };
        }
    }
}
