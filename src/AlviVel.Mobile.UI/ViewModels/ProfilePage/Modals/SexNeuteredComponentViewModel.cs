/*
 * Lets the user pick one of four sex and neutered combinations and writes the choice back to the
 * dog. The four Option instances are fixed fields, and IsFemale and IsNeutered are derived by
 * comparing SelectedOption against them by reference. The SelectedOption setter moves the
 * IsSelected flag from the previous option to the new one and marks the step valid. MergeChanges
 * copies the two derived flags onto the dog only when either one differs, and Notify broadcasts
 * them with a Saving status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Views.Library;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class SexNeuteredComponentViewModel : ProfileComponentContentBaseViewModel, IMergeProfileChanges, INotifyProfileChanges, IInsuranceRatingFactorModal
    {
        private readonly IMessenger _messenger;

        /// <summary>
        /// Options are compared by reference, so these instances must be the same ones placed in
        /// Options and tested in IsFemale and IsNeutered.
        /// </summary>
        private readonly Option _boyNotNeutered = new Option("BoyNotNeutered", DogsResources.DogProfileModalSexNeuteredBoyNotNeutered, "");
        private readonly Option _boyNeutered = new Option("BoyNeutered", DogsResources.DogProfileModalSexNeuteredBoyNeutered, "");
        
        private readonly Option _girlNotSpayed = new Option("GirlNotSpayed", DogsResources.DogProfileModalSexNeuteredGirlNotSpayed, "");
        private readonly Option _girlSpayed = new Option("GirlSpayed", DogsResources.DogProfileModalSexNeuteredGirlSpayed, "");

        public SexNeuteredComponentViewModel(IMessenger messenger)
        {
            _messenger = messenger;

            // Order here is the display order: the two male options first, then the two female
            // ones.
            Options = new List<Option>
            {
                _boyNotNeutered, _boyNeutered, _girlNotSpayed, _girlSpayed
            };
        }

        protected override async Task Init()
        {
            await base.Init();

            PageTitle = string.Format(DogsResources.DogProfileModalSexNeuteredTitle, Dog.Name);

            // Setting selected option
            if (Mode == ProfileComponentMode.Edit && !PageModel.HasRestoredConnection)
            {
                // For example, a dog stored as female and neutered maps to _girlSpayed, and a male
                // that is not neutered maps to _boyNotNeutered.
                SelectedOption = Dog.IsFemale
                    ? (Dog.Neutered ? _girlSpayed : _girlNotSpayed)
                    : (Dog.Neutered ? _boyNeutered: _boyNotNeutered);
            }
            
            // In Edit mode the step starts invalid even after preselection, and choosing the same
            // option again does not help because the setter acts only when SetField reports a
            // change. Outside Edit mode it is valid only once an option is selected.
            IsValid = Mode != ProfileComponentMode.Edit && SelectedOption != null;
        }

        public override void Reset()
        {
            base.Reset();

            // The old option's IsSelected flag is cleared first, because clearing SelectedOption
            // to null leaves the flag set.
            if (SelectedOption != null)
            {
                SelectedOption.IsSelected = false;
                SelectedOption = null;
            }
        }

        public Task Notify(IProfileComponentService profileComponentService)
        {
            // The message carries the flags derived from the current selection, not the values
            // stored on the dog.
            _messenger.Send(new DogSexNeuteredMessage(profileComponentService.Dog, IsFemale, IsNeutered, DogSexNeuteredMessage.Status.Saving));
            return Task.CompletedTask;
        }

        public Task MergeChanges(IProfileComponentService profileComponentService)
        {
            // For example, a dog stored as male and not neutered with _girlSpayed selected has
            // both flags changed and IsDirty set. With nothing selected, both derived flags read
            // false.
            if (profileComponentService.Dog.IsFemale != IsFemale || profileComponentService.Dog.Neutered != IsNeutered)
            {
                profileComponentService.Dog.IsFemale = IsFemale;
                profileComponentService.Dog.Neutered = IsNeutered;
                profileComponentService.Dog.IsDirty = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// False when nothing is selected, as is IsFemale.
        /// </summary>
        public bool IsNeutered =>  SelectedOption == _boyNeutered || SelectedOption == _girlSpayed;

        public bool IsFemale => SelectedOption == _girlNotSpayed || SelectedOption == _girlSpayed;

        public List<Option> Options
        {
            get => GetField<List<Option>>();
            set => SetField(value);
        }

        public Option SelectedOption
        {
            get => GetField<Option>();
            set
            {
                // The previous value is read before SetField so its flag can be cleared once the
                // change is accepted.
                var previous = SelectedOption;
                if (SetField(value))
                {
                    if (value == null)
                    {
                        return;
                    }

                    if (previous != null)
                    {
                        previous.IsSelected = false;
                    }

                    // Any accepted non-null selection makes the step valid, whichever option it
                    // is.
                    IsValid = true;
                    value.IsSelected = true;
                }
            }
        }
    }
}
