/*
 * Adds Reset to IStatisticsPanelViewModel, so implementers also carry LoadData and LoadingState.
 */
namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels
{
    public interface IResettableStatisticsPanel : IStatisticsPanelViewModel
    {
        void Reset();
    }
}
