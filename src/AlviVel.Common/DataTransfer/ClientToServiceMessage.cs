/*
 * Describes a message sent from a client to the service: an id, data packages, a transfer time, a
 * request state, the sending user and a data-sync version. Create is the public way in: it checks
 * its arguments, draws a fresh Guid and starts the state at RequestState.Created. The protected
 * constructor serves JSON reading and subclasses.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.DataTransfer;
using AlviVel.Common.Time;
using AlviVel.Utility.Annotations;

namespace AlviVel.Common.DataTransfer
{
    public class ClientToServiceMessage
    {
        private readonly IList<DataPackage> _dataPackages;
        private readonly UtcTime _transferTime;
        private readonly DataSyncVersion _version;

        /// <summary>
        /// Unlike Create, this constructor checks nothing and stores the package list by reference.
        /// A null list, time or version therefore only shows up as an InvalidOperationException
        /// when the matching property is read.
        /// </summary>
        [JsonConstructor]
        protected ClientToServiceMessage(Guid id, IList<DataPackage> dataPackages, [NotNull] UtcTime transferTime,
                                         RequestState state, Guid userId, [NotNull] DataSyncVersion version)
        {
            Id = id;
            _dataPackages = dataPackages;
            _transferTime = transferTime;
            // State is fixed at construction, and nothing here moves it past the value it was
            // given.
            State = state;
            UserId = userId;
            _version = version;
        }

        public Guid Id { get; }

        [NotNull]
        public IList<DataPackage> DataPackages => _dataPackages ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.IList`1<AlviVel.Common.DataTransfer.DataPackage> AlviVel.Common.DataTransfer.ClientToServiceMessage::DataPackages()' is null.");

        [NotNull]
        public UtcTime TransferTime => _transferTime ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.DataTransfer.ClientToServiceMessage::TransferTime()' is null.");

        public RequestState State { get; }

        public Guid UserId { get; }

        [NotNull]
        public DataSyncVersion Version => _version ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.DataSync.DataSyncVersion AlviVel.Common.DataTransfer.ClientToServiceMessage::Version()' is null.");

        /// <summary>
        /// Passes the group's Packages list as is, not a copy, so the message and the group share
        /// one list. Each call yields a new Id, even for identical inputs.
        /// </summary>
        [NotNull]
        public static ClientToServiceMessage Create([NotNull] DataPackageGroup dataPackageGroup, Guid userId,
                                                    [NotNull] UtcTime transferTime, [NotNull] DataSyncVersion version)
        {
            if (dataPackageGroup == null)
                throw new ArgumentNullException(nameof(dataPackageGroup), "[NullGuard] dataPackageGroup is null.");
            if (transferTime == null)
                throw new ArgumentNullException(nameof(transferTime), "[NullGuard] transferTime is null.");
            if (version == null)
                throw new ArgumentNullException(nameof(version), "[NullGuard] version is null.");

            return new ClientToServiceMessage(Guid.NewGuid(), dataPackageGroup.Packages, transferTime,
                                              RequestState.Created, userId, version) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.DataTransfer.ClientToServiceMessage AlviVel.Common.DataTransfer.ClientToServiceMessage::Create(AlviVel.Common.DataTransfer.DataPackageGroup,System.Guid,AlviVel.Common.Time.UtcTime,AlviVel.Common.DataSync.DataSyncVersion)' is null.");
        }
    }
}
