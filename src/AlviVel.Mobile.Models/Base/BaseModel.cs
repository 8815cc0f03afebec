/*
 * Gives stored models three UTC timestamps, each kept in one private field and exposed twice: as a
 * DateTime property that SQLite persists under a fixed column name, and as an ignored UtcTime
 * property for app code. The DateTime forms convert on every get and set. The derived class adds a
 * Guid primary key and bases equality on it.
 */
using System;
using SQLite;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Models.Base
{
  public class BaseModel : IBaseModel
  {
    public static readonly UtcTime AlviVelDateTimeMinValue = new UtcTime(new Date(2000, 01, 01), new TimeOfDay(0, 0, 0));

    /// <summary>
    /// Each timestamp is UtcTime.Undefined until it is set through either of its two properties.
    /// </summary>
    private UtcTime _createdAt = UtcTime.Undefined;
    private UtcTime _lastModified = UtcTime.Undefined;
    private UtcTime _serverModified = UtcTime.Undefined;
    public BaseModel() { }

    [Column("CreatedAt")]
    public DateTime CreatedAtDateTime
    {
      get => TimeConvert.ToDateTime(_createdAt);
      set => _createdAt = TimeConvert.ToUtcTime(value);
    }

    [Ignore]
    public UtcTime CreatedAt
    {
      get => _createdAt;
      set => _createdAt = value;
    }

    [Column("LastModified")]
    public DateTime LastModifiedDateTime
    {
      get => TimeConvert.ToDateTime(_lastModified);
      set => _lastModified = TimeConvert.ToUtcTime(value);
    }

    [Ignore]
    public UtcTime LastModified
    {
      get => _lastModified;
      set => _lastModified = value;
    }

    [Column("ServerModified")]
    public DateTime ServerModifiedDateTime
    {
      get => TimeConvert.ToDateTime(_serverModified);
      set => _serverModified = TimeConvert.ToUtcTime(value);
    }

    [Ignore]
    public UtcTime ServerModified
    {
      get => _serverModified;
      set => _serverModified = value;
    }

    public bool HasServerModified
    {
      // True only once a server timestamp later than Undefined has been assigned.
      get => ServerModified > UtcTime.Undefined;
    }

    public static UtcTime TrimToAlviVelMinTime(UtcTime value)
    {
      // Values earlier than AlviVelDateTimeMinValue are raised to it; equal or later values come
      // back unchanged.
      return value < AlviVelDateTimeMinValue ? AlviVelDateTimeMinValue : value;
    }
  }

  public class AlviVelBaseModel : BaseModel, IIdentifiable
  {
    public AlviVelBaseModel() { }

    [PrimaryKey]
    public Guid Id { get; set; }

    /// <summary>
    /// Equality depends only on Id, ignoring every timestamp, and GetHashCode uses Id to stay
    /// consistent.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is AlviVelBaseModel item))
        return false;

      return Id.Equals(item.Id);
    }

    public override int GetHashCode()
    {
      return Id.GetHashCode();
    }
  }
}
