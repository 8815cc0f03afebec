/*
 * Carries an identified batch of data packages together with the time they were transferred. The
 * constructor, which JSON reading also uses, rejects a null list or time and keeps its own copy of
 * the packages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AlviVel.Common.Time;
using AlviVel.Utility.Annotations;

namespace AlviVel.Common.DataTransfer
{
    public class BaseMessage
    {
        private readonly UtcTime _transferTime;
        private readonly List<DataPackage> _dataPackages;

        [JsonConstructor]
        public BaseMessage(Guid id, [NotNull] IList<DataPackage> dataPackages, [NotNull] UtcTime transferTime)
        {
            if (dataPackages == null)
                throw new ArgumentNullException(nameof(dataPackages), "[NullGuard] dataPackages is null.");
            if (transferTime == null)
                throw new ArgumentNullException(nameof(transferTime), "[NullGuard] transferTime is null.");

            Id = id;

            // ToList copies the incoming list, so later changes to the caller's list do not reach
            // DataPackages. The list this property returns is still mutable, and every reader gets
            // that same list.
            _dataPackages = dataPackages.ToList();

            _transferTime = transferTime;
        }

        public Guid Id { get; }

        [NotNull]
        public UtcTime TransferTime => _transferTime ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.DataTransfer.BaseMessage::TransferTime()' is null.");

        [NotNull]
        public List<DataPackage> DataPackages => _dataPackages ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.List`1<AlviVel.Common.DataTransfer.DataPackage> AlviVel.Common.DataTransfer.BaseMessage::DataPackages()' is null.");
    }
}
