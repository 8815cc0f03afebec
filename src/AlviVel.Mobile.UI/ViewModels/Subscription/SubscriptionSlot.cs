/*
 * A bindable slot with a caption and a position index that holds a current value of any type and a
 * busy flag. Only the value and the busy flag raise change notifications.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.Subscription
{
    public class SubscriptionSlot<T> : BasePageModel
    {
        public SubscriptionSlot(string caption, int slotIndex)
        {
            Caption = caption;
            SlotIndex = slotIndex;
        }

        public string Caption { get; set; }
        public int SlotIndex { get; set; }

        public bool IsBusy
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public T CurrentValue
        {
            get => GetField<T>();
            set => SetField(value);
        }
    }
}
