/*
 * Backs a modal that nudges the user to fetch for one dog. Init stores the dog and formats the
 * message. The fetch command then hands that dog to the fetch-modal pusher, while the postpone
 * command starts a cooldown and closes the modal.
 */
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Services.Notification.InApp;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

using UIResources = AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Notifications
{
    public class FetchNudgePageModel : AlviVelPageModel
    {
        private readonly INudgeCooldownService _cooldownService;
        private readonly IFetchModalPusher _fetchModalPusher;
        private readonly IModalService _modalService;

        private Dog _dog;

        public FetchNudgePageModel(IModalService modalService)
        {
            _modalService = modalService;
            FetchNowCommand = new BaseCommand(t => NavigateToFetchScreen());
            PostponeFetchCommand = new BaseCommand(t => Postpone());
            // The cooldown and pusher services come from the static service provider, unlike the
            // modal service, which arrives through the constructor.
            _cooldownService = StaticServiceProvider.GetRequiredService<INudgeCooldownService>();
            _fetchModalPusher = StaticServiceProvider.GetRequiredService<IFetchModalPusher>();
        }

        public ICommand FetchNowCommand { get; }
        public ICommand PostponeFetchCommand { get; }

        public string Message
        {
            get => GetField<string>();
            set => SetField(value);
        }

        /// <summary>
        /// Must run before FetchNowCommand fires, because NavigateToFetchScreen passes _dog, which
        /// is null until it is set here.
        /// </summary>
        public void Init(Dog dog)
        {
            _dog = dog;
            Message = string.Format(UIResources.NotificationResources.FetchNudgeModalDescription, dog.Name);
        }

        private async Task NavigateToFetchScreen()
        {
            await _fetchModalPusher.PushToParent(this, _dog);
        }

        private async Task Postpone()
        {
            // The cooldown starts before the modal is popped, so it is already recorded if the pop
            // throws.
            _cooldownService.InitiateCooldown();
            await _modalService.Pop(animated: true);
        }
    }
}
