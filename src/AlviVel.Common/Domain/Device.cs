/*
 * Links a user to a device and its runtime settings as an immutable domain object, identified by
 * the Guid passed to the base.
 */
using System;
using AlviVel.Common.Domain.Settings;
using AlviVel.Common.Interfaces.Timestamp;

namespace AlviVel.Common.Domain
{
  public class Device : DomainObject
  {
    private readonly DeviceRuntimeSettings deviceRuntimeSettings;

    public Device(
      Guid id,
      ITraceableTimestamp created,
      ITraceableTimestamp modified,
      Guid userId,
      DeviceRuntimeSettings deviceRuntimeSettings
    ) : base(id, created, modified)
    {
      // These checks run only after the base constructor, so an empty id is reported before a null
      // timestamp.
      if (created == null) throw new ArgumentNullException(nameof(created), "[NullGuard] created is null.");
      if (modified == null) throw new ArgumentNullException(nameof(modified), "[NullGuard] modified is null.");
      if (deviceRuntimeSettings == null) throw new ArgumentNullException(nameof(deviceRuntimeSettings), "[NullGuard] deviceRuntimeSettings is null.");

      // UserId is stored as given; unlike Id, an empty Guid is not rejected here.
      UserId = userId;
      this.deviceRuntimeSettings = deviceRuntimeSettings;
    }

    public Guid UserId { get; }

    public DeviceRuntimeSettings Settings => deviceRuntimeSettings ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Settings.DeviceRuntimeSettings AlviVel.Common.Domain.Device::Settings()' is null.");
  }
}
