/*
 * Runs a modal that announces a dog's newly completed badges. Init must run first: it stores the
 * dog, builds a gendered singular or plural message, and features the last completed badge. Cancel
 * only closes the modal. Tell-me-more selects the dog and switches to the badges tab, clears the
 * album page's stack, refetches the badge page and opens the featured badge's detail on the album
 * before closing the modal.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Badge;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.State;
using AlviVel.Xamvvm.Core.WithRegistration;
using System;
using System.Linq;
using AlviVel.Maybe;
using System.Collections.Generic;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Sdk.Parts;
using Xamarin.Forms;
using AlviVel.Sdk;
using AlviVel.Common.Shared.Monad;
using Dog = AlviVel.Common.Domain.Dog;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Badges
{
    public class BadgesAwardedPageModel : AlviVelPageModel
    {
        private readonly IMessenger _messenger;
        private readonly ICurrentChanger<Dog> _currentDog;
        private readonly IModalService _modalService;
        private readonly IBadgesPageCache _badgesPageCache;

        private Maybe<Dog> _dog;


        public BadgesAwardedPageModel(
            IMessenger messenger,
            ICurrentChanger<Dog> currentDog,
            IModalService modalService,
            IBadgesPageCache badgesPageCache) : base()
        {
            _messenger = messenger;
            _currentDog = currentDog;
            _dog = Maybe<Dog>.Nothing;
            _modalService = modalService;
            _badgesPageCache = badgesPageCache;

            CancelCommand = new BaseCommand(t => CancelModal());
            TellMeMoreCommand = new BaseCommand(t => TellMeMore());
        }

        public async Task Init(Dog domainDog, List<CompletedBadgeDto> completedBadgeDtos)
        {
            // TellMeMore reads _dog.Value, so it relies on Init having run first.
            _dog = domainDog.ToMaybe();
            int numCompletedBadges = completedBadgeDtos.Count();

            bool isFemale = domainDog.Gender == Common.Enums.Gender.Female;

            // Exactly one badge gives the singular text, formatted with the name; any other count
            // uses the plural text with the name and count, for example 3 badges gives the
            // arguments name and "3".
            if (numCompletedBadges == 1)
            {
                Message = isFemale ? DogsResources.BadgesNotificationMessageFemaleSingular :
               DogsResources.BadgesNotificationMessageMaleSingular;

                Message = string.Format(Message, domainDog.Name);
            }
            else
            {
                Message = isFemale ? DogsResources.BadgesNotificationMessageFemalePlural :
                DogsResources.BadgesNotificationMessageMalePlural;

                Message = string.Format(Message, domainDog.Name, numCompletedBadges.ToString());
            }

            // Needs at least one badge: Last() throws on an empty list. The last DTO is the one
            // featured.
            CompletedBadgeDto featuredAwardedBadge = completedBadgeDtos.Last();
            AwardedBadge = new BadgeViewModel(featuredAwardedBadge);
        }

        #region Commands

        public string Message
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public BadgeViewModel AwardedBadge
        {
            get => GetField<BadgeViewModel>();
            set => SetField(value);
        }

        public ICommand CancelCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand TellMeMoreCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        private async Task CancelModal()
        {
            await _modalService.Pop(true);
        }

        private async Task TellMeMore()
        {
            AlviVelApplication.SuppressDialogs = true;
            // Makes this dog current; the album page registered for this change, so it reloads for
            // this dog.
            _currentDog.Change(new Id<Dog>(_dog.Value.Id).ToMaybe());
            _messenger.Send(new RequestDogTabPageChangeMessage(DogTabs.Badges));
            // The album model comes from the page cache; the null-conditional makes it null if
            // that page is not cached.
            BadgesAlbumPageModel badgesAlbumPageModel = Application.Current.GetPageFromCache<BadgesAlbumPageModel>()?.GetPageModel();

            // Popping the album's stack is queued on the UI thread and waited for, so the detail
            // opened below is not removed by it.
            var popCompleted = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Pops the album's pages back toward its root, with root set to false.
                    await badgesAlbumPageModel.PopPagesToRootAsync(animated: false, root: false);
                }
                catch (System.InvalidOperationException e)
                {
                    var exception = new
                    System.InvalidOperationException($"InvalidOperationException calling PopPagesToRootAsync from {this}", e);
                    L.Log(LogLevel.Error, this, LogData.Create(exception));
                    throw;
                }
                finally
                {
                    // Completed in finally, so the awaiting code below resumes even when the pop
                    // throws.
                    popCompleted.TrySetResult(true);
                }
            });
            await popCompleted.Task;

            // Fetches the badge page itself rather than waiting for the album's own reload; on
            // failure, the album is marked Failed and the modal stays open.
            Result<BadgePageDto> badgesResult = await _badgesPageCache.GetBadgePage(_dog.Value.Id);
            if (badgesResult.Failed)
            {
                badgesAlbumPageModel.CurrentLoadingState = LoadingState.Failed;
                return;
            }
            // Uses the album's mapper so the detail list matches the album's view models.
            List<BadgeViewModel> awardedBadges = badgesAlbumPageModel.MapAwardedBadgesToBadgeViewModelList(badgesResult.Data.Value.CompletedBadges);

            // The detail opens without animation and uses the featured badge built in Init as the
            // selected item.
            badgesAlbumPageModel.NavigateToBadgeDetail(new FastObservableCollection<BadgeViewModel>(awardedBadges), AwardedBadge, false);
            // The modal closes last, after the detail navigation has been queued on the album.
            await _modalService.Pop(true);
        }

        #endregion
    }
}
