using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    /// <summary>
    /// Identity and audit times shared by the legacy records the server stores.
    /// </summary>
    public abstract class BaseAuditDTO
    {
        public Guid Id { get; set; }

        public UtcTime CreatedAt { get; set; }

        public UtcTime LastModified { get; set; }
    }
}
