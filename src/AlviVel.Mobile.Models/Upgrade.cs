using System.Diagnostics.CodeAnalysis;
using AlviVel.Mobile.Models.Base;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// Flags in local storage that record one-off migration steps, so each step runs once.
    /// </summary>
    public class Upgrade : AlviVelBaseModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance has been upgraded from v1.3b <= v1.5
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has upgraded from v1.3 <= v1.5; otherwise, <c>false</c>.
        /// </value>
        public bool HasUpgradedFromV1 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether legacy action blocks uploaded across.
        /// </summary>
        /// <value>
        /// <c>true</c> if legacy action blocks updloaded across; otherwise, <c>false</c>.
        /// </value>
        public bool LegacyActivityBlocksUploaded { get; set; }
    }
}
