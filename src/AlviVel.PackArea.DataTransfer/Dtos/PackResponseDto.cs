using AlviVel.Common.Time;

namespace AlviVel.PackArea.DataTransfer.Dtos
{
    /// <summary>
    /// Base for the statistics responses, giving each one its query time and record count.
    /// </summary>
    public abstract class PackResponseDto
    {
        /// <summary>
        /// The UTC time at which the query was executed.
        /// </summary>
        public UtcTime QueryTime { set; get; }
        /// <summary>
        /// The number of records included in the response after other constraints has been applied.
        /// </summary>
        public int NumberOfRecords { set; get; }
    }
}
