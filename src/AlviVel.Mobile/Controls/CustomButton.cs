/*
 * Button subclass with no behaviour of its own, plus a trigger action that colours such a button
 * by whether it is enabled.
 */
using Xamarin.Forms;
using Brand = AlviVel.Mobile.Theme.Brand;

namespace AlviVel.Mobile.Controls
{
    public class CustomButton : Button
    {
        public CustomButton() : base()
        {
        }
    }

   public class IsEnabledTrigger : TriggerAction<CustomButton>
   {
       /// <summary>
       /// Reads IsEnabled at the moment the trigger fires: dark orange when enabled, medium grey
       /// when not.
       /// </summary>
       protected override void Invoke(CustomButton sender)
       {
           sender.BackgroundColor = sender.IsEnabled ? Brand.DarkOrange : Brand.MediumGrey;
       }
   }
}
