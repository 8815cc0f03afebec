namespace AlviVel.Mobile.Services.Version
{
    /// <summary>
    /// Keeps the history of app versions launched on this device.
    /// </summary>
    public interface IVersionTracking
    {
        /// <summary>
        /// True on the first launch of a version whose major and minor numbers were never launched before.
        /// </summary>
        bool IsFirstLaunchForFeatureVersion { get; }

        string CurrentVersion { get; }

        /// <summary>
        /// Records the current launch; call once at start-up.
        /// </summary>
        void Init();
    }
}
