/*
 * Wraps one month of points in a list row whose ExpandCommand toggles IsExpanded, so the view can
 * show or hide that month's detail.
 */
using System.Windows.Input;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Life
{
    public class MonthOfPointsViewModel : BasePageModel
    {
        public MonthOfPointsViewModel(MonthDto month)
        {
            Month = month;

            ExpandCommand = new BaseCommand(_ => Expand());
        }

        /// <summary>
        /// Each call flips the flag, so a second tap collapses the row again.
        /// </summary>
        private void Expand()
        {
            IsExpanded = !IsExpanded;
        }

        public bool IsExpanded
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public MonthDto Month { get; }

        public ICommand ExpandCommand { get; }
    }
}
