/*
 * Drives the modal shown when a dog is awarded badges. Init builds a message chosen by the dog's
 * gender and by singular or plural, and wraps the last awarded badge in a view model. Cancel pops
 * this modal. TellMeMore sends dog-change and badges-tab messages, closes the open modals (before
 * the album navigation on iOS, after it elsewhere), pops the cached badges album stack and opens
 * the featured badge's detail. TellMeMore reads the dog stored by Init, so Init must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Enums;
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using AlviVel.Sdk;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;

namespace AlviVel.Mobile.PageModels.Dogs.Badges
{
    public class BadgesAwardedNotificationPageModel : AlviVelPageModel 
    {
        private readonly IMessenger _messenger;
        private readonly IValvoLiodk _valvoLiodk;
        
        /// <summary>
        /// Stored by Init so TellMeMore can send the dog's id and map its awarded badges.
        /// </summary>
        private Common.Domain.Dog _domainDog;

        /// <summary>
        /// Parameterless constructor resolves both dependencies from the IoC container.
        /// </summary>
        public BadgesAwardedNotificationPageModel() : this(
            AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<IValvoLiodk>())
        {
        }

        public BadgesAwardedNotificationPageModel(IMessenger messenger,IValvoLiodk valvoLiodk)
        {
            this._messenger = messenger;
            this._valvoLiodk = valvoLiodk;          
            CancelCommand = BaseCommand.FromTask(t => this.CancelModal());
            TellMeMoreCommand = BaseCommand.FromTask(t => this.TellMeMore());
        }
              
        /// <summary>
        /// awardedBadges is enumerated twice, by Count and Last, and needs at least one element
        /// because Last is called on it.
        /// </summary>
        public async Task Init(User domainUser, Dog domainDog, IEnumerable<Badge> awardedBadges)
        {
            _domainDog = domainDog;

            var numAwardedBadges = awardedBadges.Count();
            var isFemale = domainDog.Gender == Gender.Female;

            // Message
            if (numAwardedBadges == 1)
            {
                // Singular texts take the dog name as {0}; one badge for a female dog selects the
                // female singular text.
                Message = isFemale
                    ? Mobile.Resources.DogsResources.BadgesNotificationMessageFemaleSingular
                    : Resources.DogsResources.BadgesNotificationMessageMaleSingular;
                Message = string.Format(Message, domainDog.Name);
            }
            else
            {
                Message = isFemale
                    ? Resources.DogsResources.BadgesNotificationMessageFemalePlural
                    : Resources.DogsResources.BadgesNotificationMessageMalePlural;
                // Plural texts take the name as {0} and the count as {1}; three badges substitute
                // "3".
                Message = string.Format(Message, domainDog.Name, numAwardedBadges.ToString());
            }
            
            // featured badge
            var featuredAwardedBadge = awardedBadges.Last();
            
            // View Model
            var badgeFormatter = await _valvoLiodk.Badges().GetBadgeFormatter();
            // The featured badge is the last element, formatted with the formatter fetched from
            // the SDK.
            AwardedBadge = new BadgeViewModel(badgeFormatter, featuredAwardedBadge, domainDog);
        }
        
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
            await this.PopModalPageAsync();
        }
        
        private async Task TellMeMore()
        {
            // Sets the application-wide SuppressDialogs flag before the navigation steps below.
            AlviVelApplication.SuppressDialogs = true;
            var isIos = PlatformHelper.IsIOS;
            
            // Asks listeners to switch to this dog and then to the badges tab, whose enum index is
            // sent as an int.
            _messenger.Send(new RequestDogChangeMessage(_domainDog.Id));
            _messenger.Send(new RequestTabPageChangeMessage((int) AlviVel.Mobile.Models.DogSectionTabbedPageIndex.BadgesTab));

            // On iOS the modals close before the album navigation; on other platforms they close
            // at the end.
            if (isIos)
            {
                await CloseOpenModals();
            }

            // Yields null when the album page is not in the page cache.
            var badgesAlbumPageModel = Application.Current.GetPageFromCache<BadgesAlbumPageModel>()?.GetPageModel<BadgesAlbumPageModel>();
            // The pop to root (root: false) is queued on the main thread and not awaited, so the
            // steps below do not wait for it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await badgesAlbumPageModel.PopPagesToRootAsync(animated: false, root: false);
                }
                catch (InvalidOperationException ioe)
                {
                    // Wraps the failure with this page model's name for the log, then rethrows the
                    // original exception.
                    var exception = new InvalidOperationException($"InvalidOperationException calling PopPagesToRootAsync from {this}", ioe);
                    L.Log(LogLevel.Error, this, LogData.Create(exception));
                    throw;
                }
            });
            if (isIos)
            {
                // On iOS a 200 ms pause follows the queued pop before mapping and navigating.
                await Task.Delay(200);
            }
            var viewModels = await badgesAlbumPageModel.MapAwardedBadgesToBadgeViewModelList(_domainDog);
            // Opens the detail with the dog's full awarded list and the featured badge, without
            // animation.
            badgesAlbumPageModel.NavigateToBadgeDetail(new FastObservableCollection<BadgeViewModel>(viewModels), AwardedBadge, animateNavigation: false);

            if (!isIos)
            {
                await CloseOpenModals();
            }
        }

        private async Task CloseOpenModals()
        {
            // The count is read once, so the loop pops exactly that many; two modals give two
            // PopModalAsync(false) calls.
            var numModals = Application.Current.MainPage.Navigation.ModalStack.Count;

            for (var currModal = 0; currModal < numModals; currModal++)
            {
                await Application.Current.MainPage.Navigation.PopModalAsync(false);
            }
        }
    }
}
