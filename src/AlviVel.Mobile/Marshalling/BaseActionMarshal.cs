using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Client.Interrupts;

namespace AlviVel.Mobile.Marshalling
{
    /// <summary>
    /// Keeps the subscribers of an action, one entry per subscriber, and reports itself in
    /// progress from <see cref="OnBegin"/> until <see cref="OnActionListCompleted"/>.
    /// </summary>
    public abstract class BaseActionMarshal<TArgument, TResult> : IInterrupter
    {
        protected readonly ILogger _logger;

        private readonly object _subscribersLock = new object();

        protected BaseActionMarshal(ILogger logger)
        {
            _logger = logger;
        }

        protected List<(object, Func<TArgument, TResult>)> Subscribers { get; } = new List<(object, Func<TArgument, TResult>)>();

        public bool IsInProgress { get; set; }

        public object CurrentCaller { get; set; }

        /// <summary>
        /// A subscriber that registers again replaces its earlier action.
        /// </summary>
        public void AddToSubscribers(object subscriber, Func<TArgument, TResult> action)
        {
            lock (_subscribersLock)
            {
                Subscribers.RemoveAll(entry => ReferenceEquals(entry.Item1, subscriber));
                Subscribers.Add((subscriber, action));
            }
        }

        public abstract void Begin(TArgument argument);

        protected virtual Task OnBegin()
        {
            IsInProgress = true;
            return Task.CompletedTask;
        }

        protected virtual Task OnActionListCompleted()
        {
            IsInProgress = false;
            return Task.CompletedTask;
        }
    }
}
