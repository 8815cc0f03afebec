/*
 * Numbers the monitor hardware models, and many later names are aliases that reuse the numbers of
 * earlier members.
 */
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
        PP05,
        V6 = 6,
        /// <summary>
        /// Waggle2 follows V6 = 6, so it takes the value 7.
        /// </summary>
        Waggle2,
        V1 = PP01,
        V2 = PP02,
        V3 = PP03,
        Version1 = PP01,
        Version2 = PP02,
        Version3 = PP03,
        Version4 = PP04,
        MonitorModelV1 = PP01,
        MonitorModelPup2016 = PP02,
        COLLAR_GEN1 = PP01,
        COLLAR_GEN2 = PP02,
        UNKNOWN = Unknown,
        Legacy = PP01,
        PEDO = PP01
    }
}
