/*
 * Circle image that carries a model object of any type and can run its first tap recognizer's
 * command with that model.
 */
using System.Linq;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CustomCircleImage<T> : CircleImage
    {
        public T Model
        {
            get;
            set;
        }

        public void Tapped()
        {
            // Does nothing when there are no recognizers, or when the first recognizer is not a
            // TapGestureRecognizer.
            if (GestureRecognizers?.Count > 0)
            {
                (GestureRecognizers.FirstOrDefault() as TapGestureRecognizer)?.Command.Execute(Model);
            }
        }
    }
}
