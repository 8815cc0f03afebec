/*
 * Final step of the dog profile flow. It shows a completion title naming the dog and hides the
 * standard buttons. On ShowNextPage it saves the profile, then either starts another dog's
 * onboarding or moves to the AlviVelLife component page. Its only state is WantsToAddAnotherDog:
 * AddAnotherDog sets it, Reset clears it and ShowNextPage reads it.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class AllDoneComponentViewModel : ProfileComponentContentBaseViewModel, IShowNextProfilePage
    {
        protected override async Task Init()
        {
            await base.Init();

            PageTitle = DogsResources.DogProfileModalAllDoneTitle;
            PageSubTitle = string.Format(DogsResources.DogProfileModalAllDoneSubTitle, Dog.Name);

            // No input is collected on this step, so it counts as valid as soon as it loads.
            IsValid = true;

            // Both standard buttons are hidden; AddAnotherDog invokes PrimaryCommand directly
            // instead.
            IsPrimaryButtonVisible = IsSecondaryButtonVisible = false;
        }

        public bool WantsToAddAnotherDog { get; set; }

        public ICommand AddAnotherDogCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public AllDoneComponentViewModel()
        {
            AddAnotherDogCommand = new BaseCommand((_) => AddAnotherDog());
        }

        public void AddAnotherDog()
        {
            // The flag is set before PrimaryCommand runs, so anything that command triggers reads
            // it as true.
            WantsToAddAnotherDog = true;

            PrimaryCommand.Execute(null);
        }

        public override void Reset()
        {
            base.Reset();

            WantsToAddAnotherDog = false;
        }

        public async Task ShowNextPage(IProfileComponentService profileComponentService)
        {
            // The choice is copied into the service before Save is awaited.
            profileComponentService.AddingAnotherDog = WantsToAddAnotherDog;

            await profileComponentService.Save();

            if (WantsToAddAnotherDog)
            {
                // An existing user's current profile is finished and closed before onboarding
                // restarts; a new user goes straight back into onboarding.
                if (!profileComponentService.IsNewUser)
                {
                    await profileComponentService.Finished();

                    await profileComponentService.Close();

                    await profileComponentService.Onboard(isNewUser: false);
                }
                else
                {
                    await profileComponentService.Onboard(isNewUser: true);
                }
            }
            else
            {
                await profileComponentService.ShowPage(profileComponentService.GetPageModel<AlviVelLifeComponentViewModel>(), true);
            }
        }
    }
}
