/*
 * Lists the distance adjustment percentages 5 to 50 in steps of 5, and every adjustment built from
 * them.
 */
using System.Collections.Generic;
using AlviVel.Common.DistanceCalculation;
using System.Linq;

namespace AlviVel.Common.DataGeneration.Factories.DistanceCalculation
{
   public static class DistanceAdjustmentFactory {

       /// <summary>
       /// Yields 10 values: 5, 10, 15 and so on up to 50.
       /// </summary>
       static IEnumerable<int> CreatePercentages() {

           for (var percentage = 5; percentage <= 50; percentage += 5)
           {
               yield return percentage;
           }

       }

       static IEnumerable<DistanceAdjustment> CreateAll() {

           // Yields Increase then Decrease for each percentage, with None last, which makes 21
           // items. The query is deferred, so each enumeration builds new adjustments.
           return CreatePercentages().SelectMany(percentage => new[] {DistanceAdjustment.Increase(percentage), DistanceAdjustment.Decrease(percentage)}).Append(DistanceAdjustment.None);
       }

       public static IEnumerable<DistanceAdjustment> All = CreateAll();

       public static IEnumerable<int> Percentages = CreatePercentages();
    }
}
