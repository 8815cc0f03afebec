/*
 * Drives the top section of the dogs pages, which holds the shared dog selector, a back action and
 * a tap-to-edit action for a dog. Going back hides the back button and sends a pop message chosen
 * by the dog tab that is currently tracked, so that tab removes its pushed detail page. Tapping a
 * dog loads it from local storage, maps it to the model type, checks that a breed can be resolved
 * and opens the dog profile editor. The _canShowEditProfile flag stops repeated taps from opening
 * several editors. The flag is cleared again either when the edit fails or when the static
 * Disappearing event of DogProfileNavigationPageModel fires. Dispose removes that static
 * subscription.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Pages.Dogs;
using AlviVel.Mobile.UI.Pages.Menu;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.PageModels.Dogs
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class DogsTopSectionPageModel : AlviVelPageModel
    {
        /// <summary>
        /// Starts true, is set false as soon as an edit begins, and returns to true only on an edit
        /// failure or when the profile page disappears.
        /// </summary>
        private bool _canShowEditProfile = true;

        private readonly IMessenger _messenger;
        private readonly IDomainDogFacade _dogFacade;
        private readonly IBreedFacade _breedFacade;
        private readonly IModalService _modalService;
        private readonly IDogProfileLauncher _dogProfileLauncher;

        public DogsTopSectionPageModel(IMessenger messenger, IDomainDogFacade dogFacade, IBreedFacade breedFacade, IModalService modalService,
            DogSelectorPageModel dogSelectorPageModel, IDogProfileLauncher dogProfileLauncher)
        {
            _messenger = messenger;
            _dogFacade = dogFacade;
            _breedFacade = breedFacade;
            _modalService = modalService;
            _dogProfileLauncher = dogProfileLauncher;
            // A static event holds this handler, and so this instance, until Dispose detaches it.
            DogProfileNavigationPageModel.Disappearing += EditProfilePage_Disappearing;
            SelectorPageModel = dogSelectorPageModel;

            NavigationBackCommand = new BaseCommand(f => NavigateBack());
            // While an edit is loading or open, the flag is false and taps are dropped without
            // feedback.
            TapDogCommand = new BaseCommand<Id<Common.Domain.Dog>>(async (Id<Common.Domain.Dog> dogId) =>
            {
                if (_canShowEditProfile)
                {
                    await EditDog(dogId);
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<DogProfileMessage>(this);
            DogProfileNavigationPageModel.Disappearing -= EditProfilePage_Disappearing;
        }

        public DogSelectorPageModel SelectorPageModel
        {
            get => GetField<DogSelectorPageModel>();
            set => SetField(value);
        }

        public bool IsBackButtonVisible
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand NavigationBackCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand TapDogCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// The back button is always hidden. Passing performNavigation as false only hides it and
        /// sends no message. The work is synchronous, so an already completed task is returned.
        /// </summary>
        public Task NavigateBack(bool performNavigation = true)
        {
            IsBackButtonVisible = false;

            if (performNavigation)
            {
                //If the back button is hit then we want to update whatever tab we're on
                switch (AlviVelApplication.CurrentTabTrackingService.CurrentDogTab)
                {
                    // Each case sends a pop message for the detail page that tab pushes. For
                    // example, on the Weight tab the weight history detail page is popped.
                    case DogTabs.Activity:
                        _messenger.Send(new PopDogActivityDayPageMessage());
                        break;
                    case DogTabs.Weight:
                        _messenger.Send(new PopDogWeightHistoryDetailPageMessage());
                        break;
                    case DogTabs.Badges:
                        _messenger.Send(new PopDogBadgeDetailPageMessage());
                        break;
                    case DogTabs.Walks:
                        _messenger.Send(new PopWalkPageMessage());
                        break;
                    default:
                        //The rest of the tabs don't push a page onto the stack
                        break;
                }
            }

            return Task.CompletedTask;
        }

        public async Task EditDog(Id<Common.Domain.Dog> dogId)
        {
            try
            {
                // The flag is cleared before the first await, so a second tap that arrives during
                // the local lookup is ignored.
                _canShowEditProfile = false;
                var dog = await _dogFacade.GetDogByIdFromLocal(dogId.AsGuid);
                var modelDog = DomainMappingHelper.DomainDogToModelDog(_mapper, dog);

                // Fails only when the mapped dog has no breed object and no breed in the facade
                // matches its breed id. For example, a null DogBreed with zero matches throws, and
                // the catch below handles it.
                if (modelDog.DogBreed == null && _breedFacade.BreedsMatching(breed => breed.Id.Equals(modelDog.DogBreedId)).Count.Equals(0))
                    throw new AlviVelException($"Couldn't load dog breed from breedId when trying to edit dog: {modelDog.Id}, breedId: {modelDog.DogBreedId}", AlviVelException.ExternalCode.GeneralDomainModelError);
                
                // On success the flag stays false until the profile page raises Disappearing.
                await _dogProfileLauncher.OpenDogProfileOf(modelDog);
            }
            catch (Exception ex)
            {
                // The profile never opened, so Disappearing will not fire, and tapping must be
                // re-enabled here.
                _canShowEditProfile = true;
                // Any failure, including the breed check above, is shown as an error modal rather
                // than propagated to the command.
                await _modalService.PushErrorModal(ex, AlviVelException.ExternalCode.ViewModelCrashOccurred);
            }
        }

        private void EditProfilePage_Disappearing(object sender, EventArgs e)
        {
            _canShowEditProfile = true;
        }
    }
}
