using System;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.ViewModels;
using Lottie.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Helpers
{
    /// <summary>
    /// Plays badge animations: an awarded badge is built up and then sparkles now and again; a
    /// badge in progress fills up to its progress.
    /// </summary>
    public static class LottieAnimationHelper
    {
        private static readonly Random Random = new Random();

        /// <summary>
        /// A delay between 2 and 5 seconds, so that several awarded badges do not sparkle together.
        /// </summary>
        public static int GenerateRandomDelayInMs()
        {
            lock (Random)
            {
                return Random.Next(2000, 5000);
            }
        }

        public static void AnimationStarted(AnimationView animationView, BadgeViewModel badgeViewModel)
        {
            var frames = badgeViewModel.AnimationDto;
            if (animationView == null || frames == null)
            {
                return;
            }

            if (animationView.IsPlaying)
            {
                if (badgeViewModel.IsAwarded)
                {
                    Task.Run(async () => await AnimationFinished(animationView, badgeViewModel));
                }

                return;
            }

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                if (badgeViewModel.IsAwarded)
                {
                    animationView.PlayFrameSegment(frames.BuildStart, frames.EndFrame);
                }
                else
                {
                    var progress = Math.Max(0d, Math.Min(1d, badgeViewModel.ProportionalProgress));
                    var endFrame = frames.ProgressStart + (int)Math.Round((frames.ProgressEnd - frames.ProgressStart) * progress);
                    animationView.PlayFrameSegment(frames.ProgressStart, endFrame);
                }
            });
        }

        /// <summary>
        /// After an awarded badge's animation ends, plays its sparkle after a random delay.
        /// </summary>
        public static async Task AnimationFinished(AnimationView animationView, BadgeViewModel badgeViewModel)
        {
            var frames = badgeViewModel.AnimationDto;
            if (animationView == null || frames == null || !badgeViewModel.IsAwarded)
            {
                return;
            }

            await Task.Delay(GenerateRandomDelayInMs());
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => animationView.PlayFrameSegment(frames.SparkleStart, frames.EndFrame));
        }
    }
}
