// Stand-in for MR.Gestures (package MR.Gestures): the call through which a renderer reports a touch to a gesture-aware element.
using Xamarin.Forms;

namespace MR.Gestures
{
    public interface IGestureAwareControl
    {
        /// <summary>
        /// Reports a one-finger tap at the given position (relative to the element); the element
        /// raises its down, tapping, tapped and up events and commands in that order, as far as it
        /// has them.
        /// </summary>
        void Tap(Point position);
    }
}
