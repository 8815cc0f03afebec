/*
 * Hosts the badge-awarded notification page; when its animation view finishes, the view and the
 * page model's awarded badge go to LottieAnimationHelper on a background task.
 */
using System;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.PageModels.Dogs.Badges;
using AlviVel.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Badges
{
    public partial class BadgeAwardedNotificationPage : AlviVelBasePage<BadgesAwardedNotificationPageModel>
    {
        public BadgeAwardedNotificationPage()
        {
            InitializeComponent();
        }

        private void AnimationView_OnFinish(object sender, EventArgs e)
        {
            // A missing or other-typed binding context skips the helper.
            var pageModel = BindingContext as BadgesAwardedNotificationPageModel;
            if (pageModel != null)
            {
                // This is not awaited, so the handler returns at once while the helper runs on a
                // thread-pool thread.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await LottieAnimationHelper.AnimationFinished(AnimationView, pageModel.AwardedBadge);
                });
            }
        }
    }
}
