/*
 * Builds the picker control shown for one subscription slot, mixing bindings to the slot item with
 * bindings to the page model reached through the page itself.
 */
using AlviVel.Mobile.UI.PageModels.Subscription;
using Xamarin.Forms;
using AlviVel.Mobile.UI.Controls.Modal;
using AlviVel.Mobile.UI.Views.Shared;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Subscription
{
    public partial class ManageSubscriptionPage : AlviVelBasePage<ManageSubscriptionPageModel>
    {
        private DataTemplate CreateDogPickerTemplate() => new DataTemplate(() =>
        {
            var picker = new ItemPicker();
            picker.SetBinding(ItemPicker.CaptionProperty, new Binding("Caption"));
            // With the page as source, the dog list comes from the page model and not from the
            // slot item the picker is bound to.
            picker.SetBinding(ItemPicker.ItemsSourceProperty, new Binding("BindingContext.DogsAvailableInPicker", source: this));
            picker.SetValue(ItemPicker.TextFieldProperty, "Name");
            picker.SetBinding(ItemPicker.ItemChangedCommandProperty, new Binding("BindingContext.ItemChangedCommand", source: this));
            // Two-way, so a pick writes back to the slot's CurrentValue.
            picker.SetBinding(ItemPicker.CurrentItemProperty, new Binding("CurrentValue", BindingMode.TwoWay));
            picker.SetBinding(ItemPicker.IsBusyProperty, new Binding("IsBusy"));
            // Passes the slot's index with the change command, telling it which slot changed.
            picker.SetBinding(ItemPicker.ItemChangedCommandContextParameterProperty, new Binding("SlotIndex"));
            picker.SetBinding(ItemPicker.PlaceholderProperty, new Binding("BindingContext.BlankItemPlaceholder", source: this));
            return picker;
        });

        /// <summary>
        /// Each call builds a new template and creates one new picker from it.
        /// </summary>
        private object CreateSubscriptionSlotView() => CreateDogPickerTemplate().CreateContent();
    }
}
