/*
 * Backs a breed picker. LoadBreeds fills DogBreeds from the breed facade and keeps that list as
 * the unfiltered copy. SearchText swaps DogBreeds for a name-filtered list, or back to the copy.
 * BreedSelected holds the current pick. Cancel and SaveBreed each send a DogBreedMessage with the
 * dog and the pick, then pop the page; SaveBreed picks Changed or Cancelled by comparing the pick
 * with the breed the page opened with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.Facades.Breeds;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    public class BreedSelectorPageModel : AlviVelPageModel
    {
        private IList<DogBreed> _allBreeds;
        private IList<DogBreed> _filteredBreeds;
        private DogBreed _selected;
        private string _searchText;
        /// <summary>
        /// Set only by the constructor that takes a breed, and null otherwise; SaveBreed uses it as
        /// the baseline.
        /// </summary>
        private readonly DogBreed _initial;
        private readonly Dog _dog;
        private readonly IMessenger _messenger;
        private readonly IBreedFacade _breedFacade;

        public BreedSelectorPageModel()
            : this(AlviVelIoC.Resolve<IBreedFacade>(), AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public BreedSelectorPageModel(IBreedFacade dogBreedService)
            : this(dogBreedService, null, null, AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public BreedSelectorPageModel(IBreedFacade dogBreedService, Dog dog, DogBreed breed)
            : this(dogBreedService, dog, breed, AlviVelIoC.Resolve<IMessenger>())
        {
        }

        /// <summary>
        /// Chains to the two-service constructor, so commands are bound before the dog and starting
        /// breed are stored. A null breed leaves both _selected and _initial null.
        /// </summary>
        public BreedSelectorPageModel(IBreedFacade dogBreedService, Dog dog, DogBreed breed, IMessenger messenger)
            : this(dogBreedService, messenger)
        {
            _dog = dog;
            if (breed != null)
            {
                _selected = breed;
                _initial = breed;
                this.NotifyPropertyChanged(() => BreedSelected);
            }
        }

        public BreedSelectorPageModel(IBreedFacade breedFacade, IMessenger messenger)
        {
            _breedFacade = breedFacade;
            _messenger = messenger;
            BindCommands();
        }

        private void BindCommands()
        {
            LoadBreedsCommand = BaseCommand.FromTask(t => LoadBreeds());
            SaveCommand = BaseCommand.FromTask(t => SaveBreed());
            CancelCommand = BaseCommand.FromTask(t => Cancel());
        }

        public IList<DogBreed> DogBreeds
        {
            get => _filteredBreeds;
            set => SetField(ref _filteredBreeds, value);
        }

        public DogBreed BreedSelected
        {
            get => _selected;
            set => SetField(ref _selected, value);
        }

        public async Task LoadBreeds()
        {
            try
            {
                DogBreeds = await _breedFacade.Get();
                _allBreeds = DogBreeds;

                // When the dog already has a breed id, the loaded breed with that id replaces the
                // pick. SingleOrDefault gives null for no match and throws on several, and that
                // throw lands in the catch, so no Loaded message is sent.
                if (_dog?.DogBreed?.Id != null)
                {
                    var breeds = await _breedFacade.BreedsMatchingAsync(b => b.Id == _dog.DogBreed.Id);
                    BreedSelected = breeds.SingleOrDefault();
                }

                _messenger.Send(new DogBreedMessage(_dog, _selected, DogBreedMessage.Status.Loaded));
            }
            catch (Exception e)
            {
                // Failures are only logged, so DogBreeds may already hold the fetched list while
                // the Loaded message is skipped.
                L.Log(AlviVel.Common.Logging.LogLevel.Warn, this, e, "Problem getting dog breeds when loading breed selector");
            }
        }

        public async Task Cancel()
        {
            // The message goes out before the pop, so it is sent even when navigation fails; that
            // failure is swallowed and the page stays.
            _messenger.Send(new DogBreedMessage(_dog, _selected, DogBreedMessage.Status.Cancelled));
        
            try
            {
                await NavigationExtensions.PopPageAsync<BreedSelectorPageModel>(this);
            }
            catch
            {
                // ignored
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetField(ref _searchText, value);
                // A null search brings back the full list kept from the last load; an empty
                // string still goes through the name filter.
                if (value == null)
                {
                    DogBreeds = _allBreeds;
                }
                else
                {
                    // A case-insensitive substring test on Name, run through the facade rather
                    // than over _allBreeds; for example, "lab" matches "Labrador".
                    DogBreeds = _breedFacade.BreedsMatching(b => b.Name.ToLower().Contains(value.ToLower()));
                }
            }
        }

        public System.Windows.Input.ICommand SaveCommand
        {
            get =>  GetField<System.Windows.Input.ICommand>();
            set => SetField(value);
        }

        public System.Windows.Input.ICommand LoadBreedsCommand
        {
            get =>  GetField<System.Windows.Input.ICommand>();
            set => SetField(value);
        }

        public bool HasMinimumBreedsOnly => _breedFacade.FallbackBreedsOnly;

        public async Task SaveBreed()
        {
            // Example: opened with no breed and one picked gives Changed. Opened with breed A and
            // A still picked gives Cancelled. Nothing before and nothing now also gives Cancelled.
            var changedStatus = (_initial == null && _selected != null) || (_initial != null && !_initial.Equals(_selected))
                ? DogBreedMessage.Status.Changed
                : DogBreedMessage.Status.Cancelled;

            _messenger.Send(new DogBreedMessage(_dog, _selected, changedStatus));
            
            try
            {
                await NavigationExtensions.PopPageAsync<BreedSelectorPageModel>(this);
            }
            catch
            {
                // ignored
            }
        }
    }
}
