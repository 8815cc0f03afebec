namespace AlviVel.Common.Shared.Platform
{
    /// <summary>
    /// Platform a client runs on; Test is the default value 0, not Unknown.
    /// </summary>
    public enum ApplicationPlatform
    {
        Test,
        Android,
        Ios,
        Unknown,
        NetStandard,
        /// <summary>
        /// A known platform other than Android or iOS.
        /// </summary>
        Other,
        iOS = Ios,
        Apple = Ios
    }
}
