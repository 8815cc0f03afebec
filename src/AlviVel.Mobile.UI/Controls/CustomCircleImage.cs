using System.Linq;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A circle image that can be tapped from code, for images whose touches a parent gesture
    /// container receives.
    /// </summary>
    public class CustomCircleImage : CircleImage
    {
        /// <summary>
        /// Runs the command of the first tap gesture recogniser with the given parameter, if it
        /// can run.
        /// </summary>
        public void Tapped(object parameter)
        {
            var command = GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault()?.Command;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
