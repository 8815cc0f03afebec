/*
 * Carries a device's culture, time zone name, version and optional location as one read-only
 * object; the constructor stores the values and the getters return them unchanged.
 */
using System;
using System.Globalization;
using JetBrains.Annotations;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Settings
{
    using Location = AlviVel.Common.Support.Location;

    public class DeviceRuntimeSettings
    {
        private readonly CultureInfo culture;
        private readonly TimeZoneName timeZoneName;
        private readonly DeviceVersion version;
        private readonly Maybe<Location> location;

        /// <summary>
        /// The NotNull marks are annotations only, and nothing here checks the arguments. The class
        /// does not override Equals, so two instances compare by reference.
        /// </summary>
        public DeviceRuntimeSettings([NotNull] CultureInfo culture, [NotNull] TimeZoneName timeZoneName, [NotNull] DeviceVersion version, Maybe<Location> location)
        {
            this.culture = culture;
            this.timeZoneName = timeZoneName;
            this.version = version;
            this.location = location;
        }

        public CultureInfo Culture => this.culture;

        public TimeZoneName TimeZoneName => this.timeZoneName;

        public DeviceVersion Version => this.version;

        public Maybe<Location> Location => this.location;
    }
}
