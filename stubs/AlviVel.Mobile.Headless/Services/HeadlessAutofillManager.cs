// Stands in for the Android head's AndroidAutofillManager (AlviVel.UI.Droid): there is no autofill service to tell.
using AlviVel.Mobile.UI.Effects.Autofill;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessAutofillManager : ICrossAutofillManager
    {
        public void Commit()
        {
        }
    }
}
