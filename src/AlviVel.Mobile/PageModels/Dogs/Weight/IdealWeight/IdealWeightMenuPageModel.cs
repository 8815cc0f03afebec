/*
 * Handles the ideal weight menu page. One command asks the body condition manager to move on from
 * this page, and the other pushes the cached edit modal so the user can set the ideal weight.
 */
using System;
using System.Windows.Input;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public class IdealWeightMenuPageModel : IdealWeightBasePageModel
    {
        public IdealWeightMenuPageModel()
        {
            ContinueCommand = BaseCommand.FromTask(t => Continue());
            SetIdealWeightCommand = BaseCommand.FromTask(t => SetIdealWeight());
        }

        public ICommand ContinueCommand { get => GetField<ICommand>(); set => SetField(value); }

        private async System.Threading.Tasks.Task Continue()
        {
            // The manager resolved from the container decides which page comes next.
            await IoC.AlviVelIoC.Resolve<BodyConditionManagerPageModel>().NavigateToNextPage(this);
        }

        public ICommand SetIdealWeightCommand { get => GetField<ICommand>(); set => SetField(value); }

        private async System.Threading.Tasks.Task SetIdealWeight()
        {
            await NavigationExtensions.PushPageFromCacheAsync<IdealWeightEditPageModel>(this);
        }
    }
}
