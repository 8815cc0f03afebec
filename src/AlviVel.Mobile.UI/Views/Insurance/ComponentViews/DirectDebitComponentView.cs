/*
 * Builds the Direct Debit form: three text boxes for the account holder, account number and sort
 * code, then the instruction and guarantee texts. Each text box is bound two-way to a property of
 * the inherited binding context, and the two texts are bound one-way to the same context. The Box
 * helper makes every text box the same way, so the constructor only picks names, titles and
 * keyboards. Only the sort code gets an input mask.
 */
using AlviVel.Mobile.UI.Behaviours;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.UI.Views.ProfilePage.Modals;
using Xamarin.Forms;
using SegmentedLabelControl = AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentedLabel;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    /// <summary>
    /// The insurance step where the user gives their bank details for the Direct Debit, with
    /// the Direct Debit instruction and guarantee, bound to a direct debit view model.
    /// </summary>
    public class DirectDebitComponentView : InsuranceComponentContentBaseView
    {
        public DirectDebitComponentView()
        {
            var accountHolder = Box("AccountHolderName", InsuranceResources.DirectDebitAccountHolderName, "AccountHolderName", Keyboard.Text);
            var accountNumber = Box("AccountNumber", InsuranceResources.DirectDebitAccountNumber, "AccountNumber", Keyboard.Numeric);
            var sortCode = Box("BankSortCode", InsuranceResources.DirectDebitSortCode, "BankSortCode", Keyboard.Numeric);
            // The sort code is the only box with a mask; its pattern is three two-character groups
            // split by dashes.
            sortCode.Behaviors.Add(new MaskBehavior { Mask = "XX-XX-XX" });

            var instruction = new SegmentedLabelControl { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText };
            instruction.SetBinding(SegmentedLabelControl.SegmentedStringProperty, "DirectDebitInstruction");

            var guarantee = new SegmentedLabelControl { FontFamily = Brand.UbuntuRegular, FontSize = 12, TextColor = TextColours.ReversedNormalText };
            guarantee.SetBinding(SegmentedLabelControl.SegmentedStringProperty, "DirectDebitGuarantee");

            Content = new StackLayout
            {
                Spacing = 18,
                Padding = new Thickness(15, 0),
                Children = { new TextBoxStack { Children = { accountHolder, accountNumber, sortCode } }, instruction, guarantee }
            };
        }

        /// <summary>
        /// Makes a text box that shows a Next return key. Its binding has no source, so it reads
        /// and writes valuePath on whatever BindingContext the view inherits, normally the step's
        /// view model.
        /// </summary>
        private static TextBox Box(string automationId, string title, string valuePath, Keyboard keyboard)
        {
            var box = new TextBox { AutomationId = automationId, Title = title, Keyboard = keyboard, ReturnType = ReturnType.Next };
            box.SetBinding(TextBox.ValueProperty, new Binding(valuePath, BindingMode.TwoWay));
            return box;
        }
    }
}
