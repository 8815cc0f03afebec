/*
 * Commits the pending Android autofill session by fetching AutofillManager from the current
 * activity.
 */
using AlviVel.Mobile.UI.Effects.Autofill;
using Android.Views.Autofill;
using AndroidX.AppCompat.App;
using Android.OS;
using Xamarin.Essentials;
using Android.Content;

namespace AlviVel.UI.Droid.Services
{

    public class AndroidAutofillManager : ICrossAutofillManager
    {
        public void Commit()
        {
            // AutofillManager needs API 26+; older devices or no AppCompat activity make this a
            // silent no-op.
            if ((int)Build.VERSION.SdkInt < 26
                || !(Platform.CurrentActivity is AppCompatActivity appCompatActivity))
                return;

            (appCompatActivity.GetSystemService(Java.Lang.Class.FromType(typeof(AutofillManager))) as AutofillManager)?.Commit();
        }
    }
}
