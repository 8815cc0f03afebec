/*
 * Base for the domain types: holds a non-empty Guid identity plus created and modified timestamps,
 * and defines equality and hashing by Id alone.
 */
using System;
using AlviVel.Common.DataSync;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Timestamp;

namespace AlviVel.Common.Domain
{
  public abstract class DomainObject : ISyncable, IIdentifiable
  {
    private readonly ITraceableTimestamp created;
    private readonly ITraceableTimestamp modified;

    protected DomainObject(Guid id, ITraceableTimestamp created, ITraceableTimestamp modified)
    {
      if (id == Guid.Empty)
        throw new ArgumentException("Id must not be an empty Guid.", nameof(id));

      Id = id;
      // The timestamps are not checked here; subclasses check them after this constructor returns.
      // If a null is stored here, reading Created or Modified throws InvalidOperationException.
      this.created = created;
      this.modified = modified;
    }

    public Guid Id { get; }

    public ITraceableTimestamp Created => created ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Interfaces.Timestamp.ITraceableTimestamp AlviVel.Common.Domain.DomainObject::Created()' is null.");
    public ITraceableTimestamp Modified => modified ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Interfaces.Timestamp.ITraceableTimestamp AlviVel.Common.Domain.DomainObject::Modified()' is null.");

    public override bool Equals(object other)
    {
      if (other == null) throw new ArgumentNullException(nameof(other), "[NullGuard] other is null.");

      var otherDomainObject = other as DomainObject;
      // Any DomainObject subtype with the same Id counts as equal; objects of other types give
      // false.
      return otherDomainObject != null && otherDomainObject.Id == Id;
    }

    public override int GetHashCode()
    {
      return Id.GetHashCode();
    }
  }
}
