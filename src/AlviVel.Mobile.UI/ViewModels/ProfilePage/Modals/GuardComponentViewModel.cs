/*
 * The wizard step that asks whether a guard was set up before and branches on the answer. A
 * selection command stores the chosen option and immediately executes PrimaryCommand. ShowNextPage
 * then maps each option to its own page. Reset restores NoFirstTime.
 */
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class GuardComponentViewModel : ProfileComponentContentBaseViewModel, IShowNextProfilePage
    {
        public GuardComponentViewModel()
        {
            // The typed command passes the bound GuardComponentSelection straight to
            // SetGuardComponentSelection.
            GuardComponentSelectionCommand = new BaseCommand<GuardComponentSelection>(SetGuardComponentSelection);
        }

        public ICommand GuardComponentSelectionCommand { get; private set; }

        /// <summary>
        /// Selected guard option.
        /// </summary>
        public GuardComponentSelection GuardSelection { get => GetField<GuardComponentSelection>(); set => SetField(value); }

        protected override async Task Init()
        {
            await base.Init();

            PageTitle = DogsResources.DogProfileModalGuardTitle;
            PageSubTitle = DogsResources.DogProfileModalGuardSubTitle;
            IsValid = true;
            IsPrimaryButtonVisible = false;
        }

        /// <summary>
        /// Sets the guard selection and moves on.
        /// </summary>
        public void SetGuardComponentSelection(GuardComponentSelection value)
        {
            // The selection must be stored before PrimaryCommand runs, because ShowNextPage reads
            // it.
            GuardSelection = value;
            PrimaryCommand.Execute(null);
        }

        /// <inheritdoc />
        public async Task ShowNextPage(IProfileComponentService profileComponentService)
        {
            // There is no default case, so a value outside these three shows no page.
            switch (GuardSelection)
            {
                case GuardComponentSelection.NoFirstTime:
                    // A first-time setup goes straight to LetsGo.
                    await profileComponentService.ShowPage(profileComponentService.GetPageModel<LetsGoComponentViewModel>(), true);
                    break;
                case GuardComponentSelection.YesPreviouslyAdded:
                    // A previously added guard goes to the GuardAlreadyDid modal step, which
                    // itself moves on to LetsGo.
                    await profileComponentService.ShowPage(profileComponentService.GetPageModel<GuardAlreadyDidComponentViewModel>(), true);
                    break;
                case GuardComponentSelection.YesSomeoneElse:
                    await profileComponentService.ShowPage(profileComponentService.GetPageModel<GuardSomeoneElseComponentViewModel>(), true);
                    break;
            }
        }

        /// <inheritdoc />
        public override void Reset()
        {
            base.Reset();
            // After a reset, the flow goes to LetsGo unless the user picks another option.
            GuardSelection = GuardComponentSelection.NoFirstTime;
        }
    }
}
