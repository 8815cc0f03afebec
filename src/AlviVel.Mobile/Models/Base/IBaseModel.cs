/*
 * Creation, last-modified and server-modified UtcTime stamps shared by every implementing model.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Models.Base
{
    public interface IBaseModel
    {
        UtcTime CreatedAt { get; set; }
        UtcTime LastModified { get; set; }
        UtcTime ServerModified { get; set; }
    }
}
