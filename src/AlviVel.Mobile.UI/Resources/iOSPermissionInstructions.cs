/*
 * Exposes localised strings from one resource table as static properties. Each property looks up
 * the string whose key is the property's own name, through a ResourceManager created on first use
 * and then kept, in the culture held by Culture.
 */
using System.Globalization;
using System.Resources;

namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The localised strings of the iOS permission instructions, read from iOSPermissionInstructions.resx.
    /// </summary>
    public static class iOSPermissionInstructions
    {
        /// <summary>
        /// Stays null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The base name must match the embedded resource's full name, or lookups throw
        /// MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("AlviVel.Mobile.UI.Resources.iOSPermissionInstructions", typeof(iOSPermissionInstructions).Assembly);

        /// <summary>
        /// The culture to look strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// nameof makes the property name the resource key, so renaming a property changes the key
        /// it reads; a key missing from the table gives null.
        /// </summary>
        public static string BluetoothEnable1 => ResourceManager.GetString(nameof(BluetoothEnable1), Culture);

        public static string BluetoothEnable2 => ResourceManager.GetString(nameof(BluetoothEnable2), Culture);

        public static string BluetoothEnable3 => ResourceManager.GetString(nameof(BluetoothEnable3), Culture);

        public static string BluetoothEnable4 => ResourceManager.GetString(nameof(BluetoothEnable4), Culture);

        public static string BluetoothEnable5 => ResourceManager.GetString(nameof(BluetoothEnable5), Culture);

        public static string BluetoothPermission1 => ResourceManager.GetString(nameof(BluetoothPermission1), Culture);

        public static string BluetoothPermission2 => ResourceManager.GetString(nameof(BluetoothPermission2), Culture);

        public static string BluetoothPermission3 => ResourceManager.GetString(nameof(BluetoothPermission3), Culture);

        public static string BluetoothPermission4 => ResourceManager.GetString(nameof(BluetoothPermission4), Culture);
    }
}
