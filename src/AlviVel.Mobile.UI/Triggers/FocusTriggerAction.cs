/*
 * Trigger action that requests input focus on the CustomEntry it is attached to.
 */
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Triggers
{
    public class FocusTriggerAction : TriggerAction<CustomEntry>
    {
        protected override void Invoke(CustomEntry sender)
        {
            sender.Focus();
        }
    }
}
