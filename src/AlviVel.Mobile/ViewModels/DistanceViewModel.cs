/*
 * Wraps a non-negative distance with a display unit, the monitor model version and whether any
 * step blocks exist, and turns them into display text. FromDeviceCultureAndDog chooses miles or
 * kilometres from the current culture's region and takes the version from the dog's monitor. The
 * version and step flags then decide whether the text shows a value or a no-data message. ToString
 * pairs the one-decimal distance text with the unit text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Models;
using ModelVersion = AlviVel.Common.Shared.Enums.MonitorModelVersion;

namespace AlviVel.Mobile.ViewModels
{
    public partial class DistanceViewModel : IFormattable
    {
        private readonly DistanceUnit _unit;
        private readonly double _distance;
        private readonly ModelVersion _modelVersion;
        private readonly bool _hasAtLeastOneStepBlock;

        /// <summary>
        /// Negative distances throw; a null or empty stepBlocks sequence counts as having no step
        /// data.
        /// </summary>
        public DistanceViewModel(DistanceUnit unit, double distance, ModelVersion modelVersion, IEnumerable<StepBlock> stepBlocks)
        {
            if (distance < 0)
            {
                throw new ArgumentException(nameof(distance));
            }

            _unit = unit;
            _distance = distance;
            _modelVersion = modelVersion;
            _hasAtLeastOneStepBlock = stepBlocks != null && stepBlocks.Any();
        }

        /// <summary>
        /// Factory constructor using device culture for preferred distance unit.
        /// </summary>
        public static DistanceViewModel FromDeviceCultureAndDog(ICultureAccessor cultureAccessor, Dog dog, double distance, IEnumerable<StepBlock> stepBlocks, ILogger logger)
        {
            // Kilometres remain the unit if the culture lookup throws, for example when RegionInfo
            // cannot be built from a neutral culture name.
            var unit = DistanceUnit.Kilometre;
            try
            {
                var culture = cultureAccessor.GetCurrentCulture() ?? CultureInfo.CurrentCulture;
                var isMetric = new RegionInfo(culture.Name).IsMetric;
                // hard code to be Miles for the UK
                if (!isMetric || culture.Name.Equals("en-GB"))
                {
                    unit = DistanceUnit.Mile;
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogEntry.Debug(nameof(FromDeviceCultureAndDog), LogData.Create(ex, "Failed to determine distance unit. Setting to Km.")));
            }

            // A missing dog or monitor gives ModelVersion.Unknown.
            return new DistanceViewModel(unit, distance, dog?.Monitor?.ModelVersion ?? ModelVersion.Unknown, stepBlocks);
        }

        /// <summary>
        /// True for V2 and later when no step blocks were supplied; this switches the distance text
        /// to the no-data message.
        /// </summary>
        public bool IsV2OrUnknownAndHasNoData => _modelVersion >= ModelVersion.V2 && !_hasAtLeastOneStepBlock;

        /// <summary>
        /// Stays false until the caller sets HasLoadedAllData.
        /// </summary>
        public bool DataHasBeenRetrievedAndIsV2OrHasData => HasLoadedAllData && (_modelVersion >= ModelVersion.V2 || _hasAtLeastOneStepBlock);

        public bool IsV1OrUnknownAndHasNoData => _modelVersion <= ModelVersion.V1 && !_hasAtLeastOneStepBlock;

        public bool HasLoadedAllData { get; set; }

        public double DistanceValueKm
        {
            get
            {
                return _distance;
            }
        }

        public string DistanceAsStringToOneDecimalPlace
        {
            get
            {
                if (IsV2OrUnknownAndHasNoData)
                {
                    return Resources.CommonResources.NoData;
                }

                // Truncates instead of rounding: 3.99 becomes 3.9, and 4.0 prints as 4.
                var truncatedToOneDecimal = Math.Truncate(DistanceValue * 10) / 10;
                // We don't want to display a trailing .0 on whole places
                return truncatedToOneDecimal.ToString("0.#");
            }
        }

        public string DistanceAsStringUsingFormat(string format)
        {
            var distanceValue = DistanceValue;
            // A null format falls back to the same pattern, but this rounds as the format does and
            // never returns the no-data text.
            return distanceValue.ToString(format ?? "0.#");
        }

        public override string ToString()
        {
            // Gives the distance text, a space and the unit text, using the invariant culture.
            return ToString("{0} {1}", CultureInfo.InvariantCulture);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Returns empty only when both arguments are null; otherwise string.Format gets the
            // distance text as {0} and the unit text as {1}.
            if (format == null && formatProvider == null)
            {
                return string.Empty;
            }

            return string.Format(formatProvider, format, DistanceAsStringToOneDecimalPlace, UnitAsString);
        }
    }
}
