/*
 * Runs a fixed list of result commands in turn and merges all their contents into one completed
 * result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Common.DataSync.Commands
{
    public class MultiCommand : IResultCommand, IRollback
    {
        private readonly IList<IResultCommand> _commands;

        /// <summary>
        /// Called with no arguments, params yields an empty array rather than null, so ExecuteAsync
        /// returns a completed result with no added contents.
        /// </summary>
        public MultiCommand(params IResultCommand[] commands)
        {
            if (commands == null) throw new ArgumentNullException(nameof(commands));

            this._commands = commands;
        }

        public Result RollBack()
        {
            return Result.Success() ?? throw new InvalidOperationException("Return value of RollBack is null.");
        }

        public async Task<CommandResult> ExecuteAsync()
        {
            var fullResult = CommandResult.ExecutionCompleted();

            // Each command is awaited before the next starts, and if one throws, later ones do not
            // run. For three commands returning 2, 0 and 1 items, the merged Contents gains 3
            // items in that order.
            foreach (var command in this._commands)
            {
                var commandResult = await command.ExecuteAsync();
                fullResult.Contents.AddRange(commandResult.Contents);
            }

            return fullResult ?? throw new InvalidOperationException("Return value of ExecuteAsync is null.");
        }
    }
}
