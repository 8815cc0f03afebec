using System.Collections.Generic;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels
{
    /// <summary>
    /// The panels shown on the pack statistics page, in display order.
    /// </summary>
    public interface IStatisticsPanelViewModelCollection : IEnumerable<IStatisticsPanelViewModel>
    {
    }
}
