/*
 * Trigger action that starts playback of the Lottie animation view it is attached to.
 */
using Lottie.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Triggers
{
    public class StartLottieAnimationTriggerAction : TriggerAction<AnimationView>
    {
        protected override void Invoke(AnimationView sender)
        {
            sender.Play();
        }
    }
}
