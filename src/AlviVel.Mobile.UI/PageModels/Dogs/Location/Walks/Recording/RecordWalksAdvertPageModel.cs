/*
 * Drives a modal advert with two actions: close the advert, or replace it with the join page and
 * initialise that page.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks.Recording
{
    public class RecordWalksAdvertPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;

        public RecordWalksAdvertPageModel([InjectService] IModalService modalService)
        {
            _modalService = modalService;
            LearnMoreAndJoinCommand = new BaseCommand(_ => OpenLearnMoreAndJoin());
            CancelCommand = new BaseCommand(_ => modalService.Pop());
        }

        public ICommand LearnMoreAndJoinCommand { get; }

        /// <summary>
        /// The advert is popped before the join page is pushed, so the join page takes the advert's
        /// place instead of stacking above it.
        /// </summary>
        private async Task OpenLearnMoreAndJoin()
        {
            await _modalService.Pop();
            await _modalService.Push<JoinNowPageModel>(async pageModel => await pageModel.Init());
        }
    }
}
