/*
 * Page showing an awarded badge, which hands its animation view and the model's awarded badge to a
 * helper once the animation finishes.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Badges;
using AlviVel.Mobile.UI.Services.Helpers;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Badges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgeAwardedPage : AlviVelBasePage<BadgesAwardedPageModel>
    {
        public BadgeAwardedPage()
        {
            InitializeComponent();
        }

        private void AnimationView_OnFinish(object sender, EventArgs e)
        {
            // If the binding context is null or another type, the finish event is ignored.
            if (BindingContext is BadgesAwardedPageModel pageModel)
            {
                // The helper runs on a thread-pool task that is not awaited, so this handler
                // returns before the helper completes.
                Task.Run(async () => await LottieAnimationHelper.AnimationFinished(AnimationView, pageModel.AwardedBadge));
            }
        }
    }
}
