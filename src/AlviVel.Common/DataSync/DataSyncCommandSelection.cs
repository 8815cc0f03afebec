/*
 * Holds a command paired with the data package it was selected for; both are null-checked once on
 * construction and returned through NotNull on each read.
 */
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Guards;

namespace AlviVel.Common.DataSync
{
    public class DataSyncCommandSelection
    {
        private readonly IResultCommand _command;
        private readonly DataPackage _package;

        public DataSyncCommandSelection(IResultCommand command, DataPackage package)
        {
            Guard.NotNull(() => command);
            Guard.NotNull(() => package);

            _command = command;
            _package = package;
        }

        public IResultCommand Command => _command.NotNull();

        public DataPackage Package => _package.NotNull();
    }
}
