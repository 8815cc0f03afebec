namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels
{
    public interface IStatisticsPanelViewModelCollection
    {
    }
}
