/*
 * Trigger action that pauses the Lottie animation view it is attached to, when fired.
 */
using Lottie.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Triggers
{
    public class ResetLottieAnimationTriggerAction : TriggerAction<AnimationView>
    {
        protected override void Invoke(AnimationView sender)
        {
            sender.Pause();
        }
    }
}
