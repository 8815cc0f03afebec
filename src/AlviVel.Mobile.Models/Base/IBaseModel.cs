/*
 * Declares read-write access to a model's created, last-modified and server-modified UTC
 * timestamps.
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
