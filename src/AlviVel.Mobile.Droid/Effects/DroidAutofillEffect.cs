/*
 * Turns on Android autofill for a control's EditText and sets its hint from the attached
 * AutofillEffect's content type, then undoes those settings when the effect is detached.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AlviVel.Mobile.UI.Effects.Autofill;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Effects
{
    public class DroidAutofillEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            var effectGuid = Element.Effects.FirstOrDefault(e => e is AlviVel.Mobile.UI.Effects.Autofill.AutofillEffect) as AutofillEffect;
            // Autofill properties exist only from Android O, so older devices and controls that
            // are not an EditText are left untouched.
            if (effectGuid != null && Build.VERSION.SdkInt >= BuildVersionCodes.O && Control is EditText editText)
            {
                editText.ImportantForAutofill = ImportantForAutofill.Yes;

                // Email and password map to the matching Android hints; any other type clears the
                // hints while still marking the field important for autofill.
                switch (effectGuid.Type)
                {
                    case AutofillContentType.EmailAddress:
                        editText.SetAutofillHints(new[] { Android.Views.View.AutofillHintEmailAddress });
                        break;
                    case AutofillContentType.Password:
                        editText.SetAutofillHints(new[] { Android.Views.View.AutofillHintPassword });
                        break;
                    default:
                        editText.SetAutofillHints(null);
                        break;
                }
            }
        }

        protected override void OnDetached()
        {
            // Reverts to the default Auto importance and clears the hints, without checking which
            // effect was attached.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O && Control is EditText editText)
            {
                editText.ImportantForAutofill = ImportantForAutofill.Auto;
                editText.SetAutofillHints(null);
            }
        }
    }
}
