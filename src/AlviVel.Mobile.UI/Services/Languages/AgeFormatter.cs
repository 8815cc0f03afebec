/*
 * Turns an Age into localised display text. Ages up to and including 18 months are shown in months
 * alone. Older ages are shown as years plus months, using one of four resource strings picked by
 * whether each count is singular or plural.
 */
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Services.Languages
{
    public class AgeFormatter : IAgeFormatter
    {
        public string Format(Age age)
        {
            // At 18 months or fewer the year and month split is not used. An InMonths of 1 gives
            // the singular text, and any other value, including 0, fills the plural template.
            if (age.InMonths <= 18)
            {
                return age.InMonths == 1
                    ? FoodResources.CalculationPageInfoJustMonthSingular
                    : string.Format(FoodResources.CalculationPageInfoJustMonthPlural, age.InMonths);
            }

            // A count of 0 is treated as plural, so Years 2 and Months 0 takes the plural-plural
            // template. The singular resources are used as they are, with no argument.
            var yearsIsPlural = age.Years != 1;
            var monthsIsPlural = age.Months != 1;

            if (yearsIsPlural && monthsIsPlural)
            {
                return string.Format(FoodResources.CalculationPageInfoYearPluralMonthPlural, age.Years, age.Months);
            }

            if (yearsIsPlural && !monthsIsPlural)
            {
                return string
                    .Format(FoodResources.CalculationPageInfoYearPluralMonthSingular, age.Years);
            }

            if (!yearsIsPlural && monthsIsPlural)
            {
                return string.Format(FoodResources.CalculationPageInfoYearSingularMonthPlural, age.Months);
            }

            return FoodResources.CalculationPageInfoYearSingularMonthSingular;
        }
    }
}
