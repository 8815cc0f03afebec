/*
 * Weight history entry exposing its date and a comparison with another entry.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.ViewModels
{
    public interface IDogWeightHistoryViewModel
    {
        Date EntryDate { get; }
        bool IsSameAs(IDogWeightHistoryViewModel other);
    }
}
