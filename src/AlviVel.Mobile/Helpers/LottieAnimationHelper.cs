using AlviVel.Mobile.Extensions;
using System;
using System.Threading.Tasks;
using Lottie.Forms;
using AlviVel.Mobile.ViewModels;

namespace AlviVel.Mobile.Helpers
{
    public static class LottieAnimationHelper
	{ 

		/// <summary>
		/// Generates the random delay in ms (default between 2 and 5 seconds)
		/// </summary>
		/// <returns>The random delay in ms.</returns>
		public static int GenerateRandomDelayInMs()
		{
			// The arguments are in units of 100 ms, so 20 and 50 give 2000 to 4900 ms.
			return GenerateRandomDelayInMs(20, 50);
		}


		/// <summary>
		/// Generates the random delay in ms
		/// </summary>
		/// <returns>The random delay in ms.</returns>
		/// <param name="min">Minimum in 100 ms</param>
		/// <param name="max">Max in 100 ms.</param>
		public static int GenerateRandomDelayInMs(int min, int max)
		{
			// convert to ms
			return new Random().Next(min, max) * 100;
		}


		/// <summary>
		/// Animation start.
		/// </summary>
		/// <param name="animationView">Animation view.</param>
		public static void AnimationStarted(AnimationView animationView, BadgeViewModel badgeViewModel)
		{
			if (!animationView.IsPlaying)
            {
				// Playback has to start on the main thread because it drives the UI view.
				Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { Animate(); });
            }
            else if (badgeViewModel.IsAwarded)
            {
                // An awarded badge that is already playing goes on to its sparkle segment after a
                // random delay.
                Task.Run(async () => await AnimationFinished(animationView, badgeViewModel));
            }

            void Animate()
            {
                AlviVel.Common.Domain.Badges.BadgeAnimationKeyFrames keyFrames = badgeViewModel.DomainBadge.Animation.KeyFrames;

                if (badgeViewModel.IsAwarded)
                {
                    // Awarded badges play the full build from BuildStart to End, while the others
                    // stop at the frame that matches their progress.
                    animationView?.PlayFrameSegment(keyFrames.BuildStart, keyFrames.End);
                    return;
                }
                else
                {
                    int endFrame = keyFrames.ProgressEndFrame(badgeViewModel.Progress);
                    animationView?.PlayFrameSegment(keyFrames.ProgressStart, endFrame); // progress start -> currrent progress percentage
                    return;
                }
            }
        }


		/// <summary>
		/// Animation finish.
		/// </summary>
		/// <param name="animationView">Animation view.</param>
		public static async Task AnimationFinished(AnimationView animationView, BadgeViewModel badgeViewModel)
		{
			if (badgeViewModel.IsAwarded)
			{
				// The random delay keeps several awarded badges from sparkling in sync.
				await Task.Delay(GenerateRandomDelayInMs());

                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    AlviVel.Common.Domain.Badges.BadgeAnimationKeyFrames keyFrames = badgeViewModel.DomainBadge.Animation.KeyFrames;
                    animationView?.PlayFrameSegment(keyFrames.SparkleStart, keyFrames.End); //sparkleStart -> end
                });
			}
		}
	}
}
