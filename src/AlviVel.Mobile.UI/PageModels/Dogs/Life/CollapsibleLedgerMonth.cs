/*
 * Pairs a MonthDto, fixed at construction, with an IsExpanded flag held through the base model's
 * field helpers, so a view can expand or collapse that month.
 */
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Life
{
    public class CollapsibleLedgerMonth : BasePageModel
    {
        public CollapsibleLedgerMonth(MonthDto month)
        {
            Month = month;
        }

        public bool IsExpanded
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public MonthDto Month { get; }
    }
}
