/*
 * Turns a data package group into a list of command selections. Each package in the group is
 * handed to an injected conditional selector, and the chosen command is paired with that package.
 * The full list is logged at debug level before it is returned.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Serialisation;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.Guards;

namespace AlviVel.Common.DataSync
{
    public class DataSyncCommandSelectionCreator : IConvert<DataPackageGroup, IList<DataSyncCommandSelection>>
    {
        private readonly IConditionalSelector<DataPackage, IResultCommand> _commandSelector;
        private readonly ILogger _logger;

        public DataSyncCommandSelectionCreator(IConditionalSelector<DataPackage, IResultCommand> commandSelector,
            ILogger logger)
        {
            Guard.NotNull(() => commandSelector);
            Guard.NotNull(() => logger);

            _commandSelector = commandSelector;
            _logger = logger;
        }

        public IList<DataSyncCommandSelection> Convert(DataPackageGroup dataPackageGroup)
        {
            Guard.NotNull(() => dataPackageGroup);

            var commandSelection = new List<DataSyncCommandSelection>();

            // An empty group is logged as a warning but is not rejected, so the caller gets back
            // an empty list.
            if (!dataPackageGroup.Packages.Any())
            {
                _logger.Log(LogEntry.Warn(this, LogData.Create("Data package group with no packages passed.")));
            }

            foreach (DataPackage package in dataPackageGroup.Packages)
            {
                // Output order follows the group's package order, with one selection per package;
                // duplicate packages each get their own entry.
                var selection = new DataSyncCommandSelection(_commandSelector.SelectUsing(package), package);
                commandSelection.Add(selection);
            }

            // The debug entry receives the whole selection list, so what it records depends on how
            // the logger serialises those objects.
            _logger.Log(LogEntry.Debug(this, LogData.Create("Commands selected from DataPackageGroup.", commandSelection)));

            return commandSelection.NotNull();
        }
    }
}
