using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// Series of steps, from the BLE device
    /// </summary>
    public class StepSeries
    {
        /// <summary>
        /// Seconds per stamp
        /// </summary>
        private const int SecondsPerStamp = 600;

        /// <summary>
        /// The step points.
        /// </summary>
        private List<StepPoint> _stepPoints;

        /// <summary>
        /// Initializes a new instance of the <see cref="StepSeries"/> class.
        /// </summary>
        public StepSeries()
        {
            _stepPoints = new List<StepPoint>();
        }

        /// <summary>
        /// Gets the step points.
        /// </summary>
        /// <value>
        /// The step points.
        /// </value>
        public List<StepPoint> StepPoints => _stepPoints;

        /// <summary>
        /// Takes a given <paramref name="dataEpoch"/> to work out the datetimes from the given timestamps
        /// Takes the total steps at the last point recorded to work out the cumulative total steps from the step rates at each stamp.
        /// </summary>
        /// <param name="dataEpoch">The data epoch.</param>
        /// <param name="TotalStepsAtLastPoint"></param>
        public void ApplyTimestampsAndCumulativeSteps(UtcTime dataEpoch, int TotalStepsAtLastPoint)
        {
            // With no points there is no last stamp to anchor to, so an empty series is left
            // untouched.
            if (_stepPoints.Count > 0)
            {
                // The last point is taken as the newest, so the list must already be in device
                // order.
                var lastStamp = _stepPoints.Last().Stamp;
                _stepPoints = _stepPoints
                    .Select(sp =>
                    {
                        var stamp = sp.Stamp;
                        // A stamp larger than the last one is read as taken before the counter
                        // wrapped, and is moved back by 65536 stamps.
                        if (stamp > lastStamp)
                        {
                            stamp -= 65536; // 16 bit unsigned range
                        }

                        // Each stamp is 600 seconds after the epoch, so stamp 3 maps to the epoch
                        // plus 30 minutes.
                        sp.DataTime = dataEpoch.AddSeconds(stamp * SecondsPerStamp);
                        return sp;
                    })
                    .ToList();

                // Timestamps must be set first, because the totals below compare DataTime values.
                _stepPoints = _stepPoints
                    .Select(sp =>
                    {
                        // Each total is the last total minus the rates of all later points; for
                        // example, 1000 with later rates 40 and 60 gives 900.
                        sp.StepCount = TotalStepsAtLastPoint -
                                       _stepPoints.Sum(ssp => ssp.DataTime > sp.DataTime ? ssp.StepRate : 0);
                        return sp;
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Removes duplicate StepPoints by checking the associated DataTimes of the points.
        /// </summary>
        public void RemoveDuplicates()
        {
            // Only the first point for each DataTime is kept, so duplicates keep the earliest
            // entry in list order.
            _stepPoints = _stepPoints
                .GroupBy(sp => sp.DataTime)
                .Select(g => g.First())
                .ToList();
        }

        /// <summary>
        /// Converts the contents of the StepSeries into List of StepBlock
        /// </summary>
        /// <returns></returns>
        public List<AlviVel.Common.Legacy.Domain.StepBlock> ToStepBlocks(Guid dogId, Guid monitorId)
        {
            // The caller must run RemoveDuplicates first, otherwise this throws.
            if (_stepPoints.GroupBy(sp => sp.DataTime).Any(g => g.Count() > 1))
                throw new System.DataMisalignedException("StepSeries contains duplicate points");

            var result = _stepPoints.Select(
                sp => new AlviVel.Common.Legacy.Domain.StepBlock(
                    dogId,
                    monitorId,
                    sp.DataTime,
                    sp.StepCount,
                    sp.Stamp * SecondsPerStamp)).ToList();
            return result;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var result = "";
            foreach (var sp in _stepPoints) result += sp + "____________\n";
            return result;
        }
    }
}
