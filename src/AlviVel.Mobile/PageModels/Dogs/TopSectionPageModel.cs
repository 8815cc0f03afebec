/*
 * Header page model for the dog section. It exposes a back command, a dog tap command and the
 * shared dog selector. On back, it hides the back button and sends a pop message chosen by the
 * selected tab. On a dog tap, it makes sure the dog's breed is loaded, prepares an edit profile
 * page model and shows it modally. Any failure on that path opens an error page instead. It
 * subscribes to DogProfileMessage when constructed and unsubscribes when disposed.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Facades.Activity;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Sdk;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs
{
    public class TopSectionPageModel : AlviVelPageModel
    {
        private IMessenger _messenger;
        public TopSectionPageModel() : base()
        {
            _messenger = AlviVelIoC.Resolve<IMessenger>();
            // Each DogProfileMessage makes bindings re-read the dog selector.
            _messenger.Subscribe<DogProfileMessage>(this, (sender, message) => { HandleDogProfileMessage(sender, message); });
            NavigationBackCommand = BaseCommand.FromTask(f => NavigateBack());
            TapDogCommand = BaseCommand.FromTask<Dog>(EditDog);
        }
        protected void HandleDogProfileMessage(object sender, DogProfileMessage message)
        {
            // Raising the change makes bindings call the getter again, which resolves the selector
            // from the container again.
            this.OnPropertyChanged("SharedDogSelectorPageModel");
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<DogProfileMessage>(this);
        }
        public bool IsBackButtonVisible { get => GetField<bool>(); set => SetField(value); }
        /// <summary>
        /// Not stored; every read asks AlviVelIoC for a DogSelectorPageModel.
        /// </summary>
        public DogSelectorPageModel SharedDogSelectorPageModel { get => AlviVelIoC.Resolve<DogSelectorPageModel>(); }
        public ICommand NavigationBackCommand { get => GetField<ICommand>(); set => SetField(value); }
        public ICommand TapDogCommand { get => GetField<ICommand>(); set => SetField(value); }

        public async Task NavigateBack(bool performNavigation = true)
        {
            // Hidden even when performNavigation is false, so callers can hide the button without
            // popping any page.
            IsBackButtonVisible = false;
            if (performNavigation)
            {
                var selectedTabIndex = (DogSectionTabbedPageIndex)AlviVelApplication.SelectedTabIndex;
                switch (selectedTabIndex)
                {
                    // The activity tab is also marked as back at its root before its pop message
                    // is sent.
                    case DogSectionTabbedPageIndex.ActivityTab:
                        AlviVelApplication.IsDogActivityTabAtRoot = true;
                        _messenger.Send(new PopDogActivityDayPageMessage());
                        break;
                    case DogSectionTabbedPageIndex.WeightTab:
                        _messenger.Send(new PopDogWeightHistoryDetailPageMessage());
                        break;
                    case DogSectionTabbedPageIndex.BadgesTab:
                        _messenger.Send(new PopDogBadgeDetailPageMessage());
                        break;
                    // Any other tab index only hides the back button.
                    default:
                        break;
                }
            }
        }
        public async Task EditDog(Dog dog)
        {
            try
            {
                // A breed is loaded from DogBreedId only when none is set. If that load fails, the
                // exception sends control to the error page below.
                if (dog.DogBreed == null && !await dog.LoadBreedFromBreedId())
                {
                    throw new AlviVelException($"Couldnt load dog breed from breedId when trying to edit dog: {dog.Id}, breedId: {dog.DogBreedId}", AlviVelException.ExternalCode.DogBreedLoadFailure);
                }

                // The edit model is initialised and given membership data before being cached. The
                // cached edit page then opens inside the navigation page model's modal, which is
                // not awaited.
                var editProfilePm = new EditProfilePageModel();
                await editProfilePm.Init(dog);
                await editProfilePm.UpdateMembership(dog);
                this.GetPageFromCache(editProfilePm);

                this.PushModalPageFromCacheAsync<EditProfileNavigationPageModel>();
            }
            catch (Exception ex)
            {
                await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(m =>
                {
                    // Exceptions that are not AlviVelException are reported with the Undefined
                    // code.
                    var code = (int)AlviVel.Mobile.Utilities.Exceptions.AlviVelException.ExternalCode.Undefined;
                    // An AlviVelException keeps its own code in the report.
                    if (ex is AlviVelException ppe)
                        code = (int)ppe.Code;

                    m.Report(ex.Message, code, true);
                });
            }
        }
    }
}
