/*
 * Weight history entry contract: an entry date plus a sameness check.
 */
using AlviVel.Common.Time;


namespace AlviVel.Mobile.ViewModels
{
  public interface IDogWeightHistoryViewModel
  {
    Date EntryDate { get; }

    bool IsSameAs(IDogWeightHistoryViewModel other);
  }
}
