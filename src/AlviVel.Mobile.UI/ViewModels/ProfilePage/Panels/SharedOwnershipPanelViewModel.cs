/*
 * Panel listing the other owners of the dog, loaded from the API for the current user on each
 * UpdateForDog. Sharing goes through ShareOwnershipPageModel in one of two ways. With existing
 * owners, the page is pushed onto the parent's navigation; with none, it is shown as a modal.
 * Either way the parent page is flagged for refresh afterwards. ShareDogWrapperCommand exposes
 * ShareDogCommand only when owners exist.
 */
using AlviVel.Common.Locking;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Maybe;
using AlviVel.Xamvvm.Core;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class SharedOwnershipPanelViewModel : ProfilePanelViewModel, IOtherOwnersPanelViewModel
    {
        private readonly IModalService _modalService;
        private readonly IAlviVelApiService _alviVelApi;
        private readonly IApplicationState _state;
        private readonly ShareOwnershipPageModel _shareOwnershipPageModel;
        private Dog _dog;
        /// <summary>
        /// One lock per panel, so every ShareDog call runs its navigation through the same busy
        /// check.
        /// </summary>
        private readonly BypassLock _sharedOwnershipPageBypassLock = new BypassLock();

        public SharedOwnershipPanelViewModel(
            IModalService modalService,
            IAlviVelApiService alviVelApi,
            IApplicationState state,
            IProfileComponentService profileComponentService,
            ShareOwnershipPageModel shareOwnershipPageModel)
            : base(profileComponentService)
        {
            _modalService = modalService;
            _alviVelApi = alviVelApi;
            _state = state;
            _shareOwnershipPageModel = shareOwnershipPageModel;

            // Starts as an empty list, so bindings have a value before the API result arrives.
            SharedOwners = new List<string>();
            ShareDogCommand = new BaseCommand(args => ShareDog());
        }

        protected override async Task UpdateForDog(Dog dog)
        {
            _dog = dog;

            await LoadSharedOwners();
        }

        private async Task ShareDog()
        {
            await _sharedOwnershipPageBypassLock.ActIfNotBusy(async () =>
            {
                // A null list and an empty list are treated the same: both take the modal route.
                if (SharedOwners != null
                    && SharedOwners.Any())
                {
                    // The same page model instance is reused on every tap. Apart from how the page
                    // is shown, the routes differ only in the second Init argument, false here and
                    // true below.
                    _shareOwnershipPageModel.UseNavigationAnimation = true;

                    await Parent.PushPageAsync(this.GetPageAsNewInstance(_shareOwnershipPageModel),
                        model => model.Init(_dog, false, Parent.ToMaybe()), true);
                    // The refresh flag is set only after the push has been awaited, in both
                    // branches.
                    Parent.SetWaitingForRefresh();
                }
                else
                {
                    await _modalService.Push<ShareOwnershipPageModel>(_shareOwnershipPageModel,
                        model => ((ShareOwnershipPageModel)model).Init(_dog, true, Parent.ToMaybe()), true);
                    Parent.SetWaitingForRefresh();
                }
            });
        }

        private async Task LoadSharedOwners()
        {
            SharedOwners = await _alviVelApi.GetDogOwners(_state.UserId, _dog.Id);

            // Null from the API counts as no owners.
            SetShareDogWrapperCommand(SharedOwners != null && SharedOwners.Any());
        }

        private void SetShareDogWrapperCommand(bool hasSharedOwners)
        {
            // With no owners the wrapper command is null, so anything bound to it has nothing to
            // run, while ShareDogCommand itself stays set.
            ShareDogWrapperCommand = hasSharedOwners ? ShareDogCommand : null;
        }

        public List<string> SharedOwners
        {
            get => GetField<List<string>>();
            set => SetField(value);
        }

        public ICommand ShareDogWrapperCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand ShareDogCommand { get; }

        public override string AutomationId => "OtherOwnersPanel";
    }
}
