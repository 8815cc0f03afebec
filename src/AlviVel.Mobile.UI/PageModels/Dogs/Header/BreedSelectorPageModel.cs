/*
 * Lets the user pick a breed for a dog from a list loaded through the breed facade, narrows that
 * list by search text, and reports the outcome as a DogBreedMessage through the messenger. Every
 * constructor chains down to the two-argument one, which stores the facade and messenger and binds
 * the load, save and cancel commands. The four-argument constructor also stores the dog and the
 * breed to start from. LoadBreeds fills the full and filtered lists and may replace the selection
 * with the dog's current breed. SaveBreed and Cancel each send a message and then pop the page.
 */
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    public class BreedSelectorPageModel : AlviVelPageModel
    {
        /// <summary>
        /// Full list from the last load; SearchText restores it when the text is set to null.
        /// </summary>
        private IList<DogBreed> _allBreeds;
        /// <summary>
        /// List shown through DogBreeds; right after a load it is the same list instance as
        /// _allBreeds until a search replaces it.
        /// </summary>
        private IList<DogBreed> _filteredBreeds;
        private DogBreed _selected;
        private string _searchText;

        /// <summary>
        /// Breed given to the constructor, fixed from then on; SaveBreed compares the final
        /// selection against it.
        /// </summary>
        private readonly DogBreed _initial;
        private readonly Dog _dog;
        private readonly IMessenger _messenger;
        private readonly IBreedFacade _breedFacade;

        public BreedSelectorPageModel() : this(StaticServiceProvider.GetRequiredService<IBreedFacade>(), StaticServiceProvider.GetRequiredService<IMessenger>())
        {
        }

        /// <summary>
        /// Passes a null dog and breed, so LoadBreeds never preselects and every message carries a
        /// null dog.
        /// </summary>
        public BreedSelectorPageModel(IBreedFacade dogBreedService)
            : this(dogBreedService, null, null, StaticServiceProvider.GetRequiredService<IMessenger>())
        {
        }

        public BreedSelectorPageModel(IBreedFacade dogBreedService, Dog dog, DogBreed breed)
            : this(dogBreedService, dog, breed, StaticServiceProvider.GetRequiredService<IMessenger>())
        {
        }

        public BreedSelectorPageModel(IBreedFacade dogBreedService, Dog dog, DogBreed breed, IMessenger messenger) 
            : this(dogBreedService, messenger)
        {
            _dog = dog;

            // With a null breed both _selected and _initial stay null, so SaveBreed reports
            // Updated as soon as any breed is picked.
            if (breed is not null)
            {
                _selected = breed;
                _initial = breed;
                // The backing field is set directly rather than through the property, so the
                // change is raised by hand for the binding.
                NotifyPropertyChanged(() => BreedSelected);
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
            LoadBreedsCommand = new BaseCommand(async t => await LoadBreeds());
            SaveCommand = new BaseCommand(async t => await SaveBreed());   
            CancelCommand = new BaseCommand(async t => await Cancel());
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
                // Fields are assigned directly, bypassing the DogBreeds setter, so the
                // notification below is needed for the list to refresh.
                _filteredBreeds = _allBreeds = await _breedFacade.Get();
                NotifyPropertyChanged(() => DogBreeds);
                // When the dog already has a breed id, the facade's match for that id replaces any
                // breed given to the constructor; SingleOrDefault gives null when nothing matches
                // and throws when more than one does.
                if (_dog?.DogBreed?.Id is not null)
                {
                    _selected = (await _breedFacade.BreedsMatchingAsync(b => b.Id == _dog.DogBreed.Id)).SingleOrDefault();
                    NotifyPropertyChanged(() => BreedSelected);
                }

                // Sent even when the selection is null, so listeners learn that loading finished.
                _messenger.Send(new DogBreedMessage(_dog, _selected, DogBreedMessage.Status.BreedLoaded));
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and swallowed, so no BreedLoaded message goes
                // out.
                L.Log(Common.Logging.LogEntry.Warn(this, Common.Logging.LogData.Create(ex,
                    "Problem getting dog breeds when loading breed selector")));
            }
        }

        public async Task Cancel()
        {
            // Sent before popping, so listeners get the cancellation even if the pop throws.
            _messenger.Send(new DogBreedMessage(_dog, _selected, DogBreedMessage.Status.SelectionCancelled));

            try
            {
                await this.PopPageAsync();
            }
            catch
            {
                //App was closed before the async command was completed.
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // The text is stored first; matching asks the facade rather than filtering
                // _allBreeds, and lowercases both sides, so "lab" matches "Labrador".
                SetField(ref _searchText, value);
                // Null text restores the full list kept from the last load; empty text matches
                // every name through Contains.
                if (value == null)
                    DogBreeds = _allBreeds;
                else DogBreeds = _breedFacade.BreedsMatching(b => b.Name.ToLower().Contains(value.ToLower()));
            }    
        }
        
        public ICommand SaveCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand LoadBreedsCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Passes the facade's flag straight through.
        /// </summary>
        public bool HasMinimumBreedsOnly => _breedFacade.FallbackBreedsOnly;

        public async Task SaveBreed()
        {
            // Initial null and a breed picked gives Updated; initial A and picked B gives Updated;
            // initial A and picked A, or both null, gives SelectionCancelled.
            var status = (_initial is null && _selected is not null) || (_initial is not null && !_initial.Equals(_selected))
                ? DogBreedMessage.Status.Updated
                : DogBreedMessage.Status.SelectionCancelled;
            
            _messenger.Send(new DogBreedMessage(_dog, _selected, status));

            try
            {
                await this.PopPageAsync();
            }
            catch
            {
                //App was closed before the async command was completed.
            }
        }
    }
}
