// Stand-in for MR.Gestures (package MR.Gestures): runs a gesture command with the gesture's arguments.
using System.Windows.Input;

namespace MR.Gestures
{
    internal static class GestureCommands
    {
        public static void Execute(ICommand command, BaseGestureEventArgs args)
        {
            if (command != null && command.CanExecute(args))
            {
                command.Execute(args);
            }
        }
    }
}
