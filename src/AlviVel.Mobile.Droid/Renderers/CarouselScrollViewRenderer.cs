/*
 * Turns a horizontal Forms ScrollView into a paged carousel in which each page is one view width
 * wide and SelectedIndex follows the page under the centre. Touch tracking starts once the element
 * reports its Renderer and the native HorizontalScrollView is found. Move events update the index
 * live and record the last scroll delta; lifting the finger snaps to a page chosen by the
 * direction of that delta. Two one-shot timers share state with the touch handler: one clears a
 * stale delta, and the other re-reads the index after release and clears _motionDown. Draw applies
 * the initial SelectedIndex on the first frame.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class CarouselScrollViewRenderer : ScrollViewRenderer
    {
        private int _prevScrollX;
        /// <summary>
        /// Signed horizontal distance covered by the last move event; its sign picks the snap
        /// direction.
        /// </summary>
        private int _deltaX;
        /// <summary>
        /// Set from the first Down or Move until the stop timer fires. While it is set,
        /// SelectedIndex changes coming from the element do not scroll the view.
        /// </summary>
        private bool _motionDown;
        private System.Timers.Timer _deltaXResetTimer;
        private System.Timers.Timer _scrollStopTimer;
        private HorizontalScrollView _scrollView;
        private bool _initialized;

        public CarouselScrollViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
                return;

            // If the finger rests for 100 ms before release, the delta is zeroed, so SnapScroll
            // rounds to the nearest page instead of following an old direction.
            _deltaXResetTimer = new System.Timers.Timer(100) { AutoReset = false };
            _deltaXResetTimer.Elapsed += (sender, args) => { _deltaX = 0; };

            _scrollStopTimer = new System.Timers.Timer(200) { AutoReset = false };
            _scrollStopTimer.Elapsed += (sender, args) =>
            {
                // Timer callbacks run off the UI thread, so the index update and flag reset are
                // posted back to the view.
                _scrollView.Post(() =>
                {
                    UpdateSelectedIndex();
                    _motionDown = false;
                });
            };

            e.NewElement.PropertyChanged += ElementPropertyChanged;
        }

        private void ElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // _scrollView is assigned only here, so every other method relies on this notification
            // having arrived first.
            if (e.PropertyName == "Renderer")
            {
                if (ViewGroup.GetChildAt(0) is ViewGroup parent && parent is HorizontalScrollView scrollView)
                {
                    _scrollView = scrollView;
                    _scrollView.HorizontalScrollBarEnabled = false;
                    _scrollView.Touch += HScrollViewTouch;
                }
            }

            if (e.PropertyName == CarouselScrollView.SelectedIndexProperty.PropertyName && !_motionDown)
            {
                ScrollToIndex(((CarouselScrollView)Element).SelectedIndex);
            }
        }

        private void HScrollViewTouch(object sender, TouchEventArgs e)
        {
            // The event is left unhandled so the native scroll view still performs its own
            // scrolling.
            e.Handled = false;

            switch (e.Event.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.Down:
                    _motionDown = true;
                    _scrollStopTimer.Stop();
                    break;
                case MotionEventActions.Move:
                    if (!_motionDown)
                    {
                        _motionDown = true;
                        _scrollStopTimer.Stop();
                    }
                    _deltaXResetTimer.Stop();
                    _deltaX = _scrollView.ScrollX - _prevScrollX;
                    _prevScrollX = _scrollView.ScrollX;
                    UpdateSelectedIndex();
                    _deltaXResetTimer.Start();
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    SnapScroll();
                    _scrollStopTimer.Start();
                    break;
                default:
                    return;
            }
        }

        private void UpdateSelectedIndex()
        {
            // Uses integer division. With Width 400, ScrollX 500 gives centre 700 and index 1,
            // while ScrollX 650 gives centre 850 and index 2.
            var centerOfScrollView = _scrollView.ScrollX + _scrollView.Width / 2;
            ((CarouselScrollView)Element).SelectedIndex = centerOfScrollView / _scrollView.Width;
        }

        private void SnapScroll()
        {
            // For example, ScrollX 500 with Width 400 gives 1.25. A leftward last move floors this
            // to page 1, a rightward one ceils it to page 2, and no recent movement rounds it to
            // page 1.
            var selectedIndex = (float)_scrollView.ScrollX / (float)_scrollView.Width;

            double index;

            if (_deltaX < 0)
                index = Java.Lang.Math.Floor(selectedIndex);
            else if (_deltaX > 0)
                index = Java.Lang.Math.Ceil(selectedIndex);
            else
                index = Java.Lang.Math.Round(selectedIndex);

            ScrollToIndex((int)index);
        }

        private void ScrollToIndex(int targetIndex)
        {
            var targetX = targetIndex * _scrollView.Width;
            // Posted so that the smooth scroll starts after the current touch or property pass has
            // finished.
            _scrollView.Post(() => _scrollView.SmoothScrollTo(targetX, 0));
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            // Runs once, after the first draw, when sizes are known. The page size here is the
            // renderer's Width, whereas ScrollToIndex uses the scroll view's width.
            if (_initialized) return;
            _initialized = true;
            var carousel = (CarouselScrollView)Element;
            _scrollView.ScrollTo(carousel.SelectedIndex * Width, 0);
        }
    }
}
