// Stand-in for Com.Airbnb.Xamarin.Forms.Lottie (assembly Lottie.Forms): the animation view; it holds its state and draws nothing.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        /// <summary>
        /// How long one play of an animation lasts here, since there are no frames to run through.
        /// </summary>
        private static readonly TimeSpan PlaybackTime = TimeSpan.FromSeconds(3);

        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView), default(string));

        public static readonly BindableProperty LoopProperty =
            BindableProperty.Create(nameof(Loop), typeof(bool), typeof(AnimationView), false);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), true);

        public static readonly BindableProperty IsPlayingProperty =
            BindableProperty.Create(nameof(IsPlaying), typeof(bool), typeof(AnimationView), false,
                propertyChanged: (bindable, oldValue, newValue) => ((AnimationView)bindable).OnIsPlayingChanged((bool)newValue));

        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(float), typeof(AnimationView), 0f);

        public static readonly BindableProperty HardwareAccelerationProperty =
            BindableProperty.Create(nameof(HardwareAcceleration), typeof(bool), typeof(AnimationView), false);

        public static readonly BindableProperty PlaybackFinishedCommandProperty =
            BindableProperty.Create(nameof(PlaybackFinishedCommand), typeof(ICommand), typeof(AnimationView), null);

        // Counts the plays started, so that the end of an earlier play that was stopped or
        // restarted is ignored.
        private int _playCount;

        public event EventHandler OnFinish;

        /// <summary>
        /// The animation file's name.
        /// </summary>
        public string Animation
        {
            get => (string)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool Loop
        {
            get => (bool)GetValue(LoopProperty);
            set => SetValue(LoopProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public bool IsPlaying
        {
            get => (bool)GetValue(IsPlayingProperty);
            set => SetValue(IsPlayingProperty, value);
        }

        /// <summary>
        /// How far the animation has run, from 0 to 1.
        /// </summary>
        public float Progress
        {
            get => (float)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public bool HardwareAcceleration
        {
            get => (bool)GetValue(HardwareAccelerationProperty);
            set => SetValue(HardwareAccelerationProperty, value);
        }

        public ICommand PlaybackFinishedCommand
        {
            get => (ICommand)GetValue(PlaybackFinishedCommandProperty);
            set => SetValue(PlaybackFinishedCommandProperty, value);
        }

        public void Play() => Restart();

        /// <summary>
        /// Plays the frames from..to; with no frames here, that is one play like any other.
        /// </summary>
        public void PlayFrameSegment(int from, int to) => Restart();

        public void Pause() => IsPlaying = false;

        private void Restart()
        {
            // A play that is already running starts over.
            if (IsPlaying)
            {
                IsPlaying = false;
            }

            IsPlaying = true;
        }

        private void OnIsPlayingChanged(bool isPlaying)
        {
            int play = ++_playCount;
            if (!isPlaying)
            {
                return;
            }

            Device.StartTimer(PlaybackTime, () =>
            {
                if (play == _playCount && IsPlaying && !Loop)
                {
                    Finish();
                }

                return false;
            });
        }

        private void Finish()
        {
            Progress = 1f;
            IsPlaying = false;
            OnFinish?.Invoke(this, EventArgs.Empty);

            ICommand command = PlaybackFinishedCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
