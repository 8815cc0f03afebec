/*
 * Declares contracts for a current item id: one role changes it, one exposes it and registers
 * async callbacks, one registers for external changes and changes internally, and ICurrentChanger
 * combines all three.
 */
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces;
using AlviVel.Maybe;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.State
{
    public interface IChanger<T>
    {
        /// <summary>
        /// The id comes wrapped in Maybe, so a change can carry no id at all.
        /// </summary>
        void Change(Maybe<Id<T>> value);

        void Init();
    }

    public interface ICurrent<T>
    {
        void Register(object subscriber, Func<Maybe<Id<T>>, Task> callback);

        Maybe<Id<T>> Current { get; }
    }

    /// <summary>
    /// Holds the current item and changes it, telling subscribers of each change.
    /// </summary>
    public interface ICurrentChanger<T> : IChanger<T>, ICurrent<T>, IExternallyNotifyingChanger<T>
    {
    }

    public interface IExternallyNotifyingChanger<T>
    {
        void RegisterForExternalChanges(object subscriber, Func<Maybe<Id<AlviVel.Common.Domain.Dog>>, Task> callback);

        void InternallyChange(Maybe<Id<T>> value);
    }

}
