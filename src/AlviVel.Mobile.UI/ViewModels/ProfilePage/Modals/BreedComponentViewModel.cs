/*
 * Backs a profile modal where the user picks the dog's breed from a searchable list. LoadBreeds
 * fetches the breeds once through the breed facade and caches them in _allBreeds. Each change to
 * BreedSearchText refilters that cache into ListViewBreeds, rebuilds the item view models and
 * reselects the current breed. Choosing a list item flags it as selected, maps it back to its
 * DogBreed and recomputes IsValid for the current mode. Notify broadcasts the choice, MergeChanges
 * writes it onto the service's dog, and Reset empties the cache so the next load fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class BreedComponentViewModel : ProfileComponentContentBaseViewModel, IMergeProfileChanges, INotifyProfileChanges, IInsuranceRatingFactorModal
    {
        public string BreedSearchText
        {
            get => GetField<string>();
            set
            {
                SetField(value);
                // Typing refilters straight away; until LoadBreeds has filled _allBreeds,
                // FilterDogBreeds does nothing.
                FilterDogBreeds();
            }
        }
        public FastObservableCollection<ListViewItemViewModel> ListViewBreeds
        {
            get => GetField<FastObservableCollection<ListViewItemViewModel>>();
            set => SetField(value);
        }
        public DogBreed SelectedDogBreed
        {
            get => GetField<DogBreed>();
            set => SetField(value, 
                () => SelectedDogBreed,
                () => SelectedDogBreedListItem
            );
        }
        public ListViewItemViewModel SelectedDogBreedListItem
        {
            get => GetField<ListViewItemViewModel>();
            set
            {
                SetField(value);

                // A null item, as Reset assigns, leaves the list flags and SelectedDogBreed as
                // they were.
                if (value == null) return;
                
                //Set the selected flag of the ListViewItemViewModel
                foreach (var viewModel in ListViewBreeds)
                {
                    // Items are matched by display text, so every item whose name equals the
                    // chosen text gets flagged.
                    viewModel.IsSelected = viewModel.DisplayText == value.DisplayText;
                }
                
                // The breed is taken from the item only when the item is flagged selected; an item
                // instance not in ListViewBreeds may keep IsSelected false and change nothing.
                foreach (var viewModel in _allBreeds)
                {
                    if (viewModel.Name == value.DisplayText
                        && value.IsSelected)
                    {
                        SelectedDogBreed = viewModel;
                    }
                }
                // In Edit mode the page is valid only when the chosen breed differs from the dog's
                // current one, so picking the breed the dog already has keeps it invalid;
                // onboarding accepts any choice.
                IsValid = Mode switch
                {
                    ProfileComponentMode.Onboarding => true,
                    ProfileComponentMode.Edit => SelectedDogBreed?.Id != Dog.DogBreed.Id,
                    _ => false
                };
            }
        }

        public bool LoadingListItems
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        
        private readonly IBreedFacade _breedFacade;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Cached breed list, null until LoadBreeds runs and again after Reset.
        /// </summary>
        private IList<DogBreed> _allBreeds;
        
        public BreedComponentViewModel(IBreedFacade breedFacade, IMessenger messenger)
        {
            _breedFacade = breedFacade;
            _messenger = messenger;
            ListViewBreeds = new FastObservableCollection<ListViewItemViewModel>();
        }

        protected override async System.Threading.Tasks.Task Init()
        {
            await base.Init();
            
            PageTitle = Mode switch
            {
                ProfileComponentMode.Onboarding => Dog.IsFemale? DogsResources.DogProfileModalBreedTitleOnboardingFemale : DogsResources.DogProfileModalBreedTitleOnboardingMale,
                _ => DogsResources.DogProfileModalBreedTitleEdit
            };
            ScrollOrientation = ScrollOrientation.Neither;
            BreedSearchText = "";
            // Seeds from the dog's breed only when nothing is selected yet, so a selection that
            // survives to a later Init is kept.
            SelectedDogBreed ??= Dog.DogBreed;

            if (SelectedDogBreed != null)
            {
                // A preselected breed is already valid in onboarding, but in edit mode it must
                // first be changed.
                IsValid = Mode != ProfileComponentMode.Edit;
                
                _messenger.Send(new ScrollMessage(ScrollMessage.To.Bottom));
            }
        }

        public async Task LoadBreeds(Func<Task>? onCompletion)
        {
            LoadingListItems = true;
            
            // The cache is reused only when it holds at least one breed; a null or empty cache
            // triggers a fetch.
            var breedsLoaded = _allBreeds?.Any() ?? false;
            if (!breedsLoaded)
            {
                _allBreeds = await _breedFacade.Get();
            }
            
            FilterDogBreeds();
            
            LoadingListItems = false;
            
            // Runs after the list is filtered and the loading flag is cleared; the returned task
            // is not awaited.
            onCompletion?.Invoke();
        }

        private void FilterDogBreeds()
        {
            if (_allBreeds != null)
            {
                //Filter the Dog Breed items
                var filteredItems = string.IsNullOrEmpty(BreedSearchText)? _allBreeds : _allBreeds.Where(b => b.Name.ToLower().Contains(BreedSearchText.ToLower()));
                // Search is a case-insensitive substring match, so "lab" matches "Labrador". Reset
                // swaps in all items at once, and each item starts selected when its Id matches
                // SelectedDogBreed.
                ListViewBreeds.Reset(
                    filteredItems.Select(
                        breed => new ListViewItemViewModel(breed.Name, breed, SelectedDogBreed != null && SelectedDogBreed!.Id == breed.Id, o => ((DogBreed)o).Name)
                    )
                );

                if (SelectedDogBreed != null)
                {
                    // Going through the setter reapplies the selection flags; if the selected
                    // breed is filtered out, FirstOrDefault gives null and the setter returns
                    // early, so SelectedDogBreed is kept.
                    SelectedDogBreedListItem = ListViewBreeds.FirstOrDefault(option => SelectedDogBreed!.Name.Equals(option.DisplayText));
                }
            }
        }
        public Task Notify(IProfileComponentService profileComponentService)
        {
            _messenger.Send(new DogBreedMessage(profileComponentService.Dog, SelectedDogBreed, DogBreedMessage.Status.Success));
            return Task.CompletedTask;
        }

        public Task MergeChanges(IProfileComponentService profileComponentService)
        {
            // Requires a selected breed. The dog is written and flagged only when the Id differs,
            // so keeping the same breed leaves IsDirty untouched.
            if (profileComponentService.Dog.DogBreedId != SelectedDogBreed!.Id)
            {
                profileComponentService.Dog.DogBreed = SelectedDogBreed;
                profileComponentService.Dog.DogBreedId = SelectedDogBreed.Id;
                profileComponentService.Dog.SettingsChanged = true;
                profileComponentService.Dog.IsDirty = true;
            }
            return Task.CompletedTask;
        }

        public override void Reset()
        {
            base.Reset();
            
            // Clearing _allBreeds makes the next LoadBreeds fetch again; the final BreedSearchText
            // assignment calls FilterDogBreeds, which is a no-op now that the cache is null.
            SelectedDogBreed = null;
            SelectedDogBreedListItem = null;
            ListViewBreeds.Clear();
            _allBreeds = null;
            BreedSearchText = "";
        }
    }
}
