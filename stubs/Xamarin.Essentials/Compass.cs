// Stands in for Xamarin.Essentials Compass: the headless device lies still, pointing at magnetic north.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Compass
    {
        private const double FixedHeadingMagneticNorth = 0.0;
        private static readonly object Gate = new object();
        private static bool _isMonitoring;

        public static event EventHandler<CompassChangedEventArgs> ReadingChanged;

        public static bool IsMonitoring
        {
            get
            {
                lock (Gate)
                {
                    return _isMonitoring;
                }
            }
        }

        /// <summary>
        /// Starts monitoring; the device does not move, so one reading follows on a background
        /// thread, as a sensor would deliver it. The filter flag changes nothing for a still
        /// device.
        /// </summary>
        public static void Start(SensorSpeed sensorSpeed, bool applyLowPassFilter)
        {
            lock (Gate)
            {
                if (_isMonitoring)
                    throw new InvalidOperationException("Compass has already been started.");
                _isMonitoring = true;
            }

            Task.Run(() =>
            {
                if (IsMonitoring)
                    ReadingChanged?.Invoke(null, new CompassChangedEventArgs(new CompassData(FixedHeadingMagneticNorth)));
            });
        }

        public static void Stop()
        {
            lock (Gate)
            {
                _isMonitoring = false;
            }
        }
    }

    public class CompassChangedEventArgs : EventArgs
    {
        public CompassChangedEventArgs(CompassData reading) => Reading = reading;

        public CompassData Reading { get; }
    }

    public sealed class CompassData
    {
        public CompassData(double headingMagneticNorth) => HeadingMagneticNorth = headingMagneticNorth;

        /// <summary>Degrees clockwise from magnetic north.</summary>
        public double HeadingMagneticNorth { get; }
    }

    public enum SensorSpeed
    {
        Default
    }
}
