using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    /// <summary>
    /// Ten minutes of a dog's activity as measured by its monitor, in minutes per kind.
    /// </summary>
    public class ActivityBlock
    {
        public Guid DogId { get; set; }

        /// <summary>
        /// Start of the block.
        /// </summary>
        public UtcTime DataTime { get; set; }

        public UtcTime UpdateTime { get; set; }

        public byte Effort { get; set; }

        public byte Resting { get; set; }

        public byte Walking { get; set; }

        public byte Playing { get; set; }

        public byte Running { get; set; }

        /// <summary>
        /// Pottering minutes as stored, when the block came with them.
        /// </summary>
        public byte? KnownPottering { get; set; }

        /// <summary>
        /// The stored value when known; otherwise worked out from the resting minutes: none below
        /// effort 10, resting less 5 (not below 0) from 10 to 19, all of the resting from 20 up.
        /// </summary>
        public byte Pottering => KnownPottering ??
                                 (byte) (Effort < 10 ? 0 : Effort < 20 ? (Resting > 5 ? Resting - 5 : 0) : Resting);

        /// <summary>
        /// Resting with the pottering taken out.
        /// </summary>
        public byte AdjustedResting => (byte) (Resting > Pottering ? Resting - Pottering : 0);
    }
}
