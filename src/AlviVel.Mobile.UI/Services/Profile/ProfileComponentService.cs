/*
 * Drives the step-by-step dog profile flow in two modes. Onboard builds a new Dog and a fixed list
 * of twenty pages, while Edit opens a single page for an existing Dog. Each page wraps a content
 * view model, and the service passes itself to those view models through small optional interfaces
 * (defaults, merge, next page, save, create, notify), so page-specific logic runs at set points in
 * the flow. A primary action merges the current page's edits into the shared Dog before the
 * inherited flow acts. Finishing an edit saves locally and refreshes the parent panel, while
 * finishing onboarding publishes a message instead. Dog, Mode and the flags are shared state that
 * Onboard, Edit and Close set or clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.Dogs.Profile;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Pages.Dogs.Profile;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Profile
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    /// <summary>
    /// Typed over ProfileComponentPage and ProfileComponentPageModel so the inherited navigation
    /// works on profile page models; the members below add the dog state and the profile-specific
    /// hooks.
    /// </summary>
    public class ProfileComponentService : ComponentService<ProfileComponentPage, ProfileComponentPageModel>, IProfileComponentService
    {
        private readonly IMap _mapper;
        /// <summary>
        /// Source of the UTC LastModified stamps written in CreateDog and Save.
        /// </summary>
        private readonly ITimeNow _timeNow;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Used only by CreateDog, which sends the Dog under the current user's id.
        /// </summary>
        private readonly IAlviVelApiService _alviVelApiService;
        /// <summary>
        /// Supplies the user id for the API save and the HasDogs flag that CreateDog raises after
        /// the first onboarded dog.
        /// </summary>
        private readonly IApplicationState _applicationState;
        private readonly ILogger _logger;
        /// <summary>
        /// Gives the time zone identifier stamped on each new Dog in Onboard.
        /// </summary>
        private readonly ITimeZoneProvider _timeZoneProvider;
        /// <summary>
        /// Local store; both CreateDog and Save write the dog here with InsertOrUpdateDog.
        /// </summary>
        private readonly IAlviVelDatabase _alviVelDatabase;

        public ProfileComponentService(IMap mapper, ILogger logger, ITimeNow timeNow,
            IMessenger messenger,
            IConnectivity connectivity, IModalService modalService,
            IAlviVelDatabase alviVelDatabase, IAlviVelApiService alviVelApiService, IApplicationState applicationState,
            ITimeZoneProvider timeZoneProvider,
            ProfileComponentViewModels profileComponentViewModels) : base(modalService, connectivity)
        {
            _mapper = mapper;
            _logger = logger;
            _timeNow = timeNow;
            _messenger = messenger;
            _alviVelDatabase = alviVelDatabase;
            _alviVelApiService = alviVelApiService;
            _applicationState = applicationState;
            _timeZoneProvider = timeZoneProvider;
            // Registers the twenty injected content view models on the inherited set; being a
            // HashSet, each distinct instance is held once.
            ComponentContentViewModels = new HashSet<ComponentContentBaseViewModel>
            {
                profileComponentViewModels.GuardComponentViewModel,
                profileComponentViewModels.GuardAlreadyDidComponentViewModel,
                profileComponentViewModels.GuardSomeoneElseComponentViewModel,
                profileComponentViewModels.LetsGoComponentViewModel,
                profileComponentViewModels.NameComponentViewModel,
                profileComponentViewModels.SexNeuteredComponentViewModel,
                profileComponentViewModels.BreedComponentViewModel,
                profileComponentViewModels.PhotoComponentViewModel,
                profileComponentViewModels.DateOfBirthComponentViewModel,
                profileComponentViewModels.WeightComponentViewModel,
                profileComponentViewModels.WeightWizardComponentViewModel,
                profileComponentViewModels.PackVisibilityComponentViewModel,
                profileComponentViewModels.HomeLocationComponentViewModel,
                profileComponentViewModels.InsuranceComponentViewModel,
                profileComponentViewModels.ReadyForGoalComponentViewModel,
                profileComponentViewModels.ExerciseGoalComponentViewModel,
                profileComponentViewModels.GrabYourAlviVelComponentViewModel,
                profileComponentViewModels.DontLoseItComponentViewModel,
                profileComponentViewModels.AllDoneComponentViewModel,
                profileComponentViewModels.AlviVelLifeComponentViewMode
            };
        }

        /// <summary>
        /// Hides the base list with a typed view over the same storage, so this class and its
        /// callers work with ProfileComponentPageModel without casts.
        /// </summary>
        public new List<ProfileComponentPageModel> PageModels
        {
            get => base.PageModels;
            set => base.PageModels = value;
        }

        /// <summary>
        /// Typed private view of the base current page; most hooks below dispatch on its
        /// ProfileComponentContentBaseViewModel.
        /// </summary>
        private new ProfileComponentPageModel CurrentPageModel
        {
            get => base.CurrentPageModel;
            set => base.CurrentPageModel = value;
        }

        /// <summary>
        /// The dog being created or edited; CreateDog replaces it with the API's copy on success
        /// and Close sets it to null.
        /// </summary>
        public Dog Dog { get; private set; }
        public ProfileComponentMode Mode { get; private set; }
        /// <summary>
        /// Profile page that owns the edited panel; Onboard sets it to Nothing, and
        /// SetDogRatingFactorsEdited only touches it when it holds a value.
        /// </summary>
        public Maybe<DogProfilePageModel> MaybeParent { get; set; }
        /// <summary>
        /// Onboard does not reset this, so callers set it; it decides whether cancelling the guard
        /// page as a new user finishes the flow, and it travels in the onboarded message.
        /// </summary>
        public bool AddingAnotherDog { get; set; }
        public bool DogSaved { get; set; }
        /// <summary>
        /// When true at Close, the join-now modal is pushed once after the flow closes.
        /// </summary>
        public bool ShowPplJoinNow { get; set; }
        public bool IsNewUser { get; set; }

        public async Task Edit<T>(Dog dog, Maybe<DogProfilePageModel> maybeDogProfilePageModel,
            Maybe<IProfilePanelViewModel> maybePanelViewModel, T componentContentViewModel = null,
            NavigationPage rootPage = null)
            where T : ProfileComponentContentBaseViewModel
        {
            // Stops the same editor opening twice: if any current page already holds a content
            // view model of exactly type T (GetType equality, so subclasses don't match), nothing
            // changes.
            if (PageModels.Any(p => p.ComponentContentViewModel.GetType() == typeof(T)))
                return;

            MaybeParent = maybeDogProfilePageModel;
            Mode = ProfileComponentMode.Edit;
            Dog = dog;
            ResetComponentContentViewModels();
            // A caller-supplied instance wins; otherwise the registered one of type T is taken.
            var profileComponentContentBaseViewModel = componentContentViewModel ??
                                                       GetComponentContentViewModel<T>();
            // Links the page to the panel it came from, so Finished and NotifyChanges can
            // reinitialise that panel afterwards.
            profileComponentContentBaseViewModel.MaybeParentPanel = maybePanelViewModel;
            // Edit mode is a one-page flow holding only the chosen view model.
            PageModels = new List<ProfileComponentPageModel>
            {
                new ProfileComponentPageModel(profileComponentContentBaseViewModel, this)
            };

            await Init(rootPage);
        }

        public async Task Onboard(bool isNewUser = false)
        {
            // Onboarding has no parent profile page, so the panel refresh and the rating-factors
            // flag are skipped.
            MaybeParent = Maybe<DogProfilePageModel>.Nothing;
            // The new Guid gives the dog its id before the API sees it, and the device's local
            // time zone becomes the dog's.
            Dog = new Dog
            {
                Id = Guid.NewGuid(),
                IanaTimeZoneName = _timeZoneProvider.LocalTimeZoneIdentifier
            };
            Mode = ProfileComponentMode.Onboarding;
            // Flags from any earlier run are cleared here; AddingAnotherDog is left as the caller
            // set it.
            DogSaved = false;
            ShowPplJoinNow = false;
            IsNewUser = isNewUser;
            ResetComponentContentViewModels();

            // Pages are held in this order; content view models implementing IShowNextProfilePage
            // can steer navigation away from plain sequence.
            PageModels = new List<ProfileComponentPageModel>
            {
                new ProfileComponentPageModel(GetComponentContentViewModel<GuardComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<GuardAlreadyDidComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<GuardSomeoneElseComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<LetsGoComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<NameComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<SexNeuteredComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<BreedComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<PhotoComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<DateOfBirthComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<WeightComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<WeightWizardComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<PackVisibilityComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<HomeLocationComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<InsuranceComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<ReadyForGoalComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<ExerciseGoalComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<GrabYourAlviVelComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<DontLoseItComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<AllDoneComponentViewModel>(), this),
                new ProfileComponentPageModel(GetComponentContentViewModel<AlviVelLifeComponentViewModel>(), this)
            };

            // Defaults are applied one page at a time, awaited in list order and all before Init
            // runs, so the Dog already carries them when Init starts.
            foreach (ProfileComponentPageModel p in PageModels)
            {
                var componentContent = p.ProfileComponentContentBaseViewModel;
                if (componentContent is ISetOnboardingProfileDefaults defaultingViewModel)
                {
                    await defaultingViewModel.SetDefault(this);
                }
            }

            await Init();
        }

        public override async Task InvokePrimary()
        {
            // Edits need the network, so offline edit mode puts the page into an offline state
            // with both buttons hidden and returns without merging or advancing; onboarding
            // carries on offline.
            if (Mode == ProfileComponentMode.Edit && !Connectivity.IsConnected)
            {
                CurrentPageModel.ComponentState = ComponentState.Offline;
                CurrentPageModel.IsPrimaryButtonVisible = false;
                CurrentPageModel.IsSecondaryButtonVisible = false;
                return;
            }

            // The current page's edits are merged into Dog first, so whatever the base primary
            // action does next sees them.
            await MergeDogChanges();

            await base.InvokePrimary();
        }

        public override async Task InvokeCancel()
        {
            // The first matching case wins, so a view model that is both a guard alternative modal
            // and a GuardComponentViewModel would only pop the modal.
            switch (CurrentPageModel.ProfileComponentContentBaseViewModel)
            {
                case ICloseGuardAlternativeModal _:
                    ModalService.Pop(false);
                    break;
                // Only a new user who is adding another dog finishes the flow from the guard page;
                // otherwise cancel goes on to the base behaviour alone.
                case GuardComponentViewModel _:
                {
                    if (IsNewUser)
                    {
                        if (AddingAnotherDog)
                            await Finished();
                    }

                    break;
                }
            }

            // Clears the parent's rating-factors flag when an insurance rating page is cancelled,
            // before the base cancel runs.
            SetDogRatingFactorsEdited(false);

            await base.InvokeCancel();
        }

        protected override async Task PageModelInit(ProfileComponentPageModel profileComponentPageModel)
        {
            // Each page receives the shared Mode and Dog plus its position, so a page can behave
            // differently when it is first or last.
            await profileComponentPageModel.Init(Mode, Dog, IsFirstPage, IsLastPage);
        }

        public override async Task Close()
        {
            await base.Close();

            if (Dog != null)
            {
                Dog.ProfilePhoto = null; // memory management
                Dog = null;
                DogSaved = false;
            }

            if (ShowPplJoinNow)
            {
                // The flag is cleared before the push, so a later Close does not show the join-now
                // modal again.
                ShowPplJoinNow = false;

                await ModalService.Push<JoinNowPageModel>(async modal => await modal.Init());
            }
        }

        public override async Task Finished()
        {
            await base.Finished();

            // Edit finishes by saving locally and refreshing the originating panel; onboarding
            // instead announces the new profile, with AddingAnotherDog telling listeners whether
            // this was an extra dog.
            if (Mode == ProfileComponentMode.Edit)
            {
                await Save();

                // This refresh runs even when Save found nothing dirty; when Save did write,
                // NotifyChanges has already refreshed the panel once.
                CurrentPageModel.ProfileComponentContentBaseViewModel.MaybeParentPanel.Do(model =>
                    model.Initialise(Dog, MaybeParent.Value));
            }
            else
            {
                _messenger.Send(new DogProfileMessage(Dog, DogProfileMessage.Status.OnboardedProfile,
                    AddingAnotherDog));
            }
        }

        public override async Task Cancelled()
        {
            await base.Cancelled();

            // Listeners learn that the profile modal was cancelled; the last argument is always
            // false here.
            _messenger.Send(new DogProfileMessage(Dog, DogProfileMessage.Status.CancelProfileModal, false));
        }

        /// <summary>
        /// Public route to the base page advance, letting content view models reach the default
        /// advance without going through the override below, which would hand control straight back
        /// to them.
        /// </summary>
        public async Task ShowNextPageBase()
        {
            await base.ShowNextPage();
        }

        /// <summary>
        /// Returns true only when the API returned a dog and every later step succeeded; any
        /// exception, including the null-result one thrown below, is logged, shown as an error
        /// modal and yields false.
        /// </summary>
        public async Task<bool> CreateDog()
        {
            try
            {
                // Only edits get a fresh LastModified here; a new dog is sent as built.
                if (Mode == ProfileComponentMode.Edit)
                {
                    Dog.LastModified = _timeNow.UtcNow;
                }

                var apiReturnedDog = await _alviVelApiService.SaveDog(_applicationState.UserId, Dog);

                if (apiReturnedDog != null)
                {
                    // The API's copy is stored locally, not the object that was sent.
                    await _alviVelDatabase.DogRepository.InsertOrUpdateDog(apiReturnedDog);

                    // Creation hooks run in page order, awaited one by one, while Dog still refers
                    // to the object that was sent; it is swapped for the API's copy only
                    // afterwards.
                    foreach (ProfileComponentPageModel i in PageModels)
                    {
                        var viewModel = i.ProfileComponentContentBaseViewModel;
                        if (viewModel is IProfileCreationLogic profileCreationLogic)
                        {
                            await profileCreationLogic.CreateProfile(this);
                        }
                    }

                    Dog = apiReturnedDog;

                    // The first dog saved during onboarding raises HasDogs; edits and later dogs
                    // leave it alone.
                    if (Mode == ProfileComponentMode.Onboarding && !_applicationState.HasDogs)
                    {
                        _applicationState.HasDogs = true;
                    }

                    _messenger.Send(new DogProfileMessage(Dog,
                        Mode == ProfileComponentMode.Edit
                            ? DogProfileMessage.Status.EditDogSaved
                            : DogProfileMessage.Status.NewDogSaved, false));


                    return true;
                }

                // Lands in the catch below, so a null result is reported the same way as any other
                // failure.
                throw new AlviVelException("Dog object null when saving via API",
                    AlviVelException.ExternalCode.ResultObjectCantBeNull);
            }
            catch (Exception ex)
            {
                _logger.Log(Common.Logging.LogEntry.Error(this, LogData.Create(ex)));
                await ModalService.PushErrorModal(ex,
                    AlviVelException.ExternalCode.CouldNotSaveNewProfile, true);
            }

            return false;
        }

        public async Task Save()
        {
            // Does nothing unless Dog.IsDirty; only the current page's ISaveProfileChanges hook
            // runs, and the dog goes to the local database, not the API.
            if (Dog.IsDirty)
            {
                Dog.LastModified = _timeNow.UtcNow;
                if (CurrentPageModel.ProfileComponentContentBaseViewModel is ISaveProfileChanges pageModel)
                    await pageModel.SaveChanges(this);

                await _alviVelDatabase.DogRepository.InsertOrUpdateDog(Dog);

                // In edit mode, listeners and the parent panel are told about the change, then the
                // rating-factors flag is raised for insurance rating pages.
                if (Mode == ProfileComponentMode.Edit)
                {
                    await NotifyChanges();
                    SetDogRatingFactorsEdited(true);
                }
            }
        }

        protected override async Task ShowNextPage()
        {
            var model = CurrentPageModel.ProfileComponentContentBaseViewModel;
            // The current content view model may take over navigation; otherwise the base advance
            // runs.
            if (model is IShowNextProfilePage pageModel)
                await pageModel.ShowNextPage(this);
            else
                await base.ShowNextPage();
        }

        private async Task MergeDogChanges()
        {
            var model = CurrentPageModel.ProfileComponentContentBaseViewModel;
            // Only the current page merges; other pages' view models are not consulted.
            if (model is IMergeProfileChanges pageModel)
                await pageModel.MergeChanges(this);
        }

        private Task NotifyChanges()
        {
            // Runs synchronously and returns a completed task. It refreshes the parent panel when
            // one exists, runs the page's notify hook in edit mode, and always sends EditDogSaved.
            var hasPanelParent = false;
            CurrentPageModel.ProfileComponentContentBaseViewModel.MaybeParentPanel.Do(model =>
            {
                model.Initialise(Dog, MaybeParent.Value);
                hasPanelParent = true;
            });

            if (Mode == ProfileComponentMode.Edit)
            {
                if (CurrentPageModel.ProfileComponentContentBaseViewModel is INotifyProfileChanges model)
                    model.Notify(this);
            }

            _messenger.Send(new DogProfileMessage(Dog, DogProfileMessage.Status.EditDogSaved, false));

            return Task.CompletedTask;
        }

        private void SetDogRatingFactorsEdited(bool value)
        {
            // No-op unless there is a parent profile page and the current page is an insurance
            // rating-factor modal; InvokeCancel passes false and an edit-mode Save passes true.
            if (MaybeSomethingNothingHelpers.IsSomething(MaybeParent) && CurrentPageModel
                    .ProfileComponentContentBaseViewModel is IInsuranceRatingFactorModal)
                MaybeParent.Value.RatingFactorsEdited = value;
        }
    }
}
