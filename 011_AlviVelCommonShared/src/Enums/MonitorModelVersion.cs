namespace AlviVel.Common.Shared.Enums
{
    /// <summary>
    /// Monitor hardware models; Unknown is the default value 0.
    /// </summary>
    public enum MonitorModelVersion
    {
        Unknown,
        PP01,
        PP02,
        PP03,
        PP04,
        PP05
    }
}
