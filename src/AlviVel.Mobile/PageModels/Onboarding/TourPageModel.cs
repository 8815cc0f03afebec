/*
 * Drives a paged onboarding tour that starts on its first page and closes itself as a modal when
 * the user continues.
 */
using System;
using System.Windows.Input;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class TourPageModel : AlviVelPageModel
    {
        public TourPageModel()
        {
            ContinueCommand = BaseCommand.FromTask(f => Continue());
            SelectedPageIndex = 0;
        }

        private async System.Threading.Tasks.Task Continue()
        {
            try
            {
                // Errors from closing the modal are ignored, so the command never faults.
                await this.PopModalPageAsync<TourPageModel>();
            }
            catch
            {
            }
        }

        public int SelectedPageIndex
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public ICommand ContinueCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
    }
}
