/*
 * Panel that describes the dog's sex and neutered status in one sentence. When tapped, it opens a
 * SexNeuteredComponentViewModel editor built with the shared messenger. Gender and Neutered are
 * computed from _dog each time they are read, so UpdateForDog raises their change notifications
 * and rebuilds PanelText after storing the dog. Reading them before the first UpdateForDog would
 * dereference a null _dog.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class SexNeuteredPanelViewModel : ProfilePanelViewModel, ISexNeuteredPanelViewModel
    {
        private IMessenger _messenger;
        private Dog _dog;

        public SexNeuteredPanelViewModel(IProfileComponentService profileComponentService, IMessenger messenger)
            : base(profileComponentService)
        {
            _messenger = messenger;

            SelectSexNeuteredCommand = new BaseCommand<NavigationPage>(SelectSexNeutered);
        }

        protected override Task UpdateForDog(Dog dog)
        {
            _dog = dog;

            // These computed properties have no setter to raise change notifications, so they are
            // raised here by hand.
            OnPropertyChanged(nameof(Gender));
            OnPropertyChanged(nameof(Neutered));

            // Neutered is lowercased to sit mid-sentence; Gender is inserted exactly as the
            // resource gives it.
            PanelText = string.Format(
                DogsResources.DogProfileModalSexNeuteredPanelText,
                Gender,
                Neutered.ToLower());

            return Task.CompletedTask;
        }

        private async Task SelectSexNeutered(NavigationPage page)
        {
            await ProfileComponentService.Edit<SexNeuteredComponentViewModel>(_dog, Parent.ToMaybe(), this.ToMaybe<IProfilePanelViewModel>(), new SexNeuteredComponentViewModel(_messenger), page);
        }

        public override string AutomationId => "SexNeuteredPanel";

        public ICommand SelectSexNeuteredCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public string PanelText
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string Gender => _dog.IsFemale ? DogsResources.DogProfileEditViewFemale : DogsResources.DogProfileEditViewMale;

        public string Neutered
        {
            get
            {
                // Four outcomes, female or male and each neutered or not, each with its own
                // resource string.
                return _dog.IsFemale
                    ? _dog.Neutered ? DogsResources.DogProfileEditViewNeuteredFemale : DogsResources.DogProfileEditViewNotNeuteredFemale
                    : _dog.Neutered ? DogsResources.DogProfileEditViewNeuteredMale : DogsResources.DogProfileEditViewNotNeuteredMale;
            }
        }
    }
}
