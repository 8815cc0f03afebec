/*
 * Subclasses CustomLabel without adding members, and its constructor does nothing.
 */
using Xamarin.Forms;


namespace AlviVel.Mobile.Controls
{
    public class CustomSpannableLabel : CustomLabel
    {
        public CustomSpannableLabel()
        {
        }


    }
}
