// Stand-in for MR.Gestures (package MR.Gestures): the arguments of the gesture events.
using System;
using System.Linq;
using Xamarin.Forms;

namespace MR.Gestures
{
    /// <summary>
    /// Base of every gesture's arguments; gesture commands receive these as their parameter.
    /// </summary>
    public class BaseGestureEventArgs : EventArgs
    {
        public BaseGestureEventArgs(Point[] touches)
        {
            Touches = touches ?? new Point[0];
        }

        /// <summary>
        /// The finger positions, relative to the element.
        /// </summary>
        public Point[] Touches { get; }
    }

    public class DownUpEventArgs : BaseGestureEventArgs
    {
        public DownUpEventArgs(Point[] touches) : base(touches)
        {
        }
    }

    public class TapEventArgs : BaseGestureEventArgs
    {
        public TapEventArgs(Point[] touches) : base(touches)
        {
        }

        /// <summary>
        /// The middle of the touches; for a one-finger tap, the finger's position.
        /// </summary>
        public Point Center => Touches.Length == 0
            ? Point.Zero
            : new Point(Touches.Average(t => t.X), Touches.Average(t => t.Y));
    }

    public class PanEventArgs : BaseGestureEventArgs
    {
        public PanEventArgs(Point[] touches, Point totalDistance) : base(touches)
        {
            TotalDistance = totalDistance;
        }

        /// <summary>
        /// How far the fingers have moved since the pan began.
        /// </summary>
        public Point TotalDistance { get; }
    }
}
