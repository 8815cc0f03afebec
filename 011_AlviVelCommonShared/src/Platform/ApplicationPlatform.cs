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
        NetStandard
    }
}
