/*
 * Builds a fetch-nudge page for one dog and shows it as a modal wrapped in a navigation page.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.PageModels.Dogs.Notifications;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Notification.InApp
{
    public class FetchNudgeModalPusher : IFetchNudgeModalPusher
    {
        private readonly IModalService _modalService;
        
        public FetchNudgeModalPusher(IModalService modalService)
        {
            _modalService = modalService;
        }

        public void PushFetchNudge(Dog dog)
        {
            var pageModel = new FetchNudgePageModel(_modalService);
            pageModel.Init(dog);
            var fetchNudgePage = (Page) pageModel.GetPageFromCache(pageModel);
            // CurrentNudgeService checks for this navigation-page wrapper when a modal pops, so
            // without it Busy would not clear.
            var navigationPage = new NavigationPage(fetchNudgePage);
            // Pushes on the main thread; PushFetchNudge returns before the modal appears.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await _modalService.Push(navigationPage, true));
        }
    }
}
