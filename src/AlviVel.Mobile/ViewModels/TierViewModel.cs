/*
 * A tier with an id, a name and a points target, plus display text for the target.
 */
using System;

namespace AlviVel.Mobile.ViewModels
{
    public class TierViewModel
    {
        public TierViewModel(Guid id, string name, int targetValue)
        {
            Id = id;
            Name = name;
            TargetValue = targetValue;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public int TargetValue { get; set; }

        /// <summary>
        /// "n0" formats with group separators and no decimals in the current culture, e.g. 12500
        /// gives "12,500+ points" in an English culture.
        /// </summary>
        public string TargetValueMessage => $"{TargetValue:n0}+ points";
    }
}
