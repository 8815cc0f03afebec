/*
 * Represents a monitor device as an immutable domain object: two connection keys, an epoch time,
 * an IEEE address, a version and an optional battery voltage. Its values are never changed in
 * place. WithBatteryVoltage and WithVersion pass the new value to a TrackingUpdater and return the
 * Update<Monitor> it builds. Identity, equality and hashing rest on the Id alone.
 */
using System;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.UpdateTracking;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain
{
  [TypeQualifierAlias("Monitor")]
  public sealed class Monitor : DomainObject, IEquatable<Monitor>
  {
    private readonly ConnectionKey connectionKey;
    private readonly ConnectionKey iotHubSymmetricKey;
    private readonly UtcTime epoch;
    private readonly IeeeAddress ieeeAddress;
    private readonly MonitorVersion version;
    /// <summary>
    /// An empty Maybe means no reading is held; the field itself is never null once constructed.
    /// </summary>
    private readonly Maybe<Voltage> batteryVoltage;

    public Monitor(
      Guid id,
      Interfaces.Timestamp.ITraceableTimestamp created,
      Interfaces.Timestamp.ITraceableTimestamp modified,
      ConnectionKey connectionKey,
      ConnectionKey iotHubSymmetricKey,
      UtcTime epoch,
      IeeeAddress ieeeAddress,
      MonitorVersion version,
      Maybe<Voltage> batteryVoltage
    ) : base(id, created, modified)
    {
      // These checks run after the base constructor, so an empty id is reported first.
      // batteryVoltage must be a Maybe object, though it may be empty.
      if (created == null) throw new ArgumentNullException(nameof(created), "[NullGuard] created is null.");
      if (modified == null) throw new ArgumentNullException(nameof(modified), "[NullGuard] modified is null.");
      if (batteryVoltage == null) throw new ArgumentNullException(nameof(batteryVoltage), "[NullGuard] batteryVoltage is null.");

      // The remaining references are checked as they are stored, with an ArgumentNullException
      // that carries only the parameter name.
      this.connectionKey = connectionKey ?? throw new ArgumentNullException(nameof(connectionKey));
      this.iotHubSymmetricKey = iotHubSymmetricKey ?? throw new ArgumentNullException(nameof(iotHubSymmetricKey));
      this.epoch = epoch ?? throw new ArgumentNullException(nameof(epoch));
      this.ieeeAddress = ieeeAddress ?? throw new ArgumentNullException(nameof(ieeeAddress));
      this.version = version ?? throw new ArgumentNullException(nameof(version));
      this.batteryVoltage = batteryVoltage;
    }

    /// <summary>
    /// Both keys share the ConnectionKey type, so only the order of the constructor arguments keeps
    /// them apart.
    /// </summary>
    public ConnectionKey ConnectionKey => connectionKey ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Shared.DataTransfer.ConnectionKey AlviVel.Common.Domain.Monitor::ConnectionKey()' is null.");
    public ConnectionKey IotHubSymmetricKey => iotHubSymmetricKey ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Shared.DataTransfer.ConnectionKey AlviVel.Common.Domain.Monitor::IotHubSymmetricKey()' is null.");
    public UtcTime Epoch => epoch ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Domain.Monitor::Epoch()' is null.");
    public IeeeAddress IeeeAddress => ieeeAddress ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.IeeeAddress AlviVel.Common.Domain.Monitor::IeeeAddress()' is null.");
    public MonitorVersion Version => version ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.MonitorVersion AlviVel.Common.Domain.Monitor::Version()' is null.");
    public Maybe<Voltage> BatteryVoltage => batteryVoltage ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.UnitOfMeasure.Voltage> AlviVel.Common.Domain.Monitor::BatteryVoltage()' is null.");

    public Update<Monitor> WithBatteryVoltage(Voltage newVoltage, TrackingUpdater updater)
    {
      if (newVoltage == null) throw new ArgumentNullException(nameof(newVoltage), "[NullGuard] newVoltage is null.");
      if (updater == null) throw new ArgumentNullException(nameof(updater), "[NullGuard] updater is null.");

      // The property is a Maybe<Voltage>, so the plain voltage is wrapped with ToMaybe before it
      // goes to the updater. This makes the value handed over match the selected property's type.
      return updater.Update(this, m => m.BatteryVoltage, MaybeConversions.ToMaybe(newVoltage)) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.UpdateTracking.Update`1<AlviVel.Common.Domain.Monitor> AlviVel.Common.Domain.Monitor::WithBatteryVoltage(AlviVel.Common.UnitOfMeasure.Voltage,AlviVel.Common.UpdateTracking.TrackingUpdater)' is null.");
    }

    public Update<Monitor> WithVersion(MonitorVersion newVersion, TrackingUpdater updater)
    {
      if (newVersion == null) throw new ArgumentNullException(nameof(newVersion), "[NullGuard] newVersion is null.");
      if (updater == null) throw new ArgumentNullException(nameof(updater), "[NullGuard] updater is null.");

      // Here the new value already has the property's type and is passed straight through,
      // replacing Version in the resulting Update.
      return updater.Update(this, m => m.Version, newVersion) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.UpdateTracking.Update`1<AlviVel.Common.Domain.Monitor> AlviVel.Common.Domain.Monitor::WithVersion(AlviVel.Common.Support.MonitorVersion,AlviVel.Common.UpdateTracking.TrackingUpdater)' is null.");
    }

    public bool Equals(Monitor other)
    {
      // Null gives false in this typed overload, while the object overload rejects null with
      // ArgumentNullException.
      if (other == null) return false;

      return other.Id.Equals(Id);
    }

    public override bool Equals(object obj)
    {
      if (obj == null) throw new ArgumentNullException(nameof(obj), "[NullGuard] obj is null.");

      // The as-cast turns non-Monitor objects into null, so they compare unequal.
      return Equals(obj as Monitor);
    }

    public override int GetHashCode()
    {
      // Uses the same Id hash as DomainObject, keeping hashing consistent with the Id-only
      // equality.
      return Id.GetHashCode();
    }
  }
}
