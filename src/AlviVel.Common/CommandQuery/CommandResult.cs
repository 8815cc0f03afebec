/*
 * Result of running a command: success, failure with an error definition, or rollback, plus a list
 * of remote message groups. Instances come only from the three static factories, which set the
 * success state and the RolledBack flag together.
 */
namespace AlviVel.Common.CommandQuery
{
    using System;
    using System.Collections.Generic;

    using AlviVel.Common.RemoteMessaging;
    using AlviVel.Common.Shared.Error;
    using AlviVel.Common.Shared.Monad;

    public class CommandResult : Result
    {
        /// <summary>
        /// Every result starts with an empty list. Contents exposes this same mutable list, so
        /// callers add groups to it directly.
        /// </summary>
        private readonly List<RemoteMessageGroup> contents = new List<RemoteMessageGroup>();

        private CommandResult(bool succeeded, bool rolledBack) : base(succeeded)
        {
            this.RolledBack = rolledBack;
        }

        private CommandResult(ErrorDefinition errorDefinition, bool rolledBack) : base(errorDefinition)
        {
            this.RolledBack = rolledBack;
        }

        public List<RemoteMessageGroup> Contents => this.contents ?? throw new InvalidOperationException();

        public static CommandResult ExecutionCompleted()
        {
            return new CommandResult(succeeded: true, rolledBack: false) ??
                   throw new InvalidOperationException();
        }
        
        /// <summary>
        /// Not succeeded, yet built without an error definition, unlike ExecutionFailed; RolledBack
        /// tells the two kinds of failure apart.
        /// </summary>
        public static CommandResult ExecutionRollback()
        {
            return new CommandResult(succeeded: false, rolledBack: true) ??
                throw new InvalidOperationException();
        }

        public static CommandResult ExecutionFailed(ErrorDefinition errorDefinition)
        {
            if (errorDefinition == null) throw new ArgumentNullException(nameof(errorDefinition));
            return new CommandResult(errorDefinition, rolledBack: false) ??
                   throw new InvalidOperationException();
        }

        public bool RolledBack { get; }
    }
}
