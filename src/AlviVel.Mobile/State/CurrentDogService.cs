/*
 * Tracks the selected dog by reading and writing SelectedDogId in application state, with
 * Guid.Empty meaning no dog. Change and InternallyChange both do nothing when the value is
 * unchanged; otherwise they store it and start the marshaller with it. Only Change also broadcasts
 * the change to subscribers added through RegisterForExternalChanges. Register passes its
 * callbacks to the marshaller, and Init starts the marshaller with the stored selection.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;
using AlviVel.Mobile.Marshalling;
using AlviVel.Mobile.Messaging;

namespace AlviVel.Mobile.State
{
    public class CurrentDogService : ICurrentChanger<Dog>
    {
        private readonly IApplicationState _applicationState;
        private readonly IMessenger _messenger;
        private readonly IDogChangeActionMarshaller _actionMarshaller;

        public CurrentDogService(IApplicationState applicationState, IMessenger messenger, IDogChangeActionMarshaller dogChangingActionMarshaller)
        {
            _applicationState = applicationState;
            _messenger = messenger;
            _actionMarshaller = dogChangingActionMarshaller;
        }

        public Maybe<Id<Dog>> Current
        {
            // Guid.Empty stands for no selection in both directions, so Change(Nothing) stores
            // Guid.Empty.
            get => _applicationState.SelectedDogId.Equals(Guid.Empty) ? Maybe<Id<Dog>>.Nothing : new Id<Dog>(_applicationState.SelectedDogId).ToMaybe();
            private set => _applicationState.SelectedDogId = value.HasValue ? value.Value.AsGuid : Guid.Empty;
        }

        public void Register(object subscriber, Func<Maybe<Id<Dog>>, Task> callback)
        {
            _actionMarshaller.AddToSubscribers(subscriber, callback);
        }

        public void RegisterForExternalChanges(object subscriber, Func<Maybe<Id<Dog>>, Task> callback)
        {
            _messenger.Subscribe<ExternallyChangedMessage>(subscriber,
                async (sender, message) => await callback(message.DogId));
        }

        public void Change(Maybe<Id<Dog>> value)
        {
            if (!Current.Equals(value))
            {
                // The value is stored before the broadcast and Begin, so handlers that read
                // Current see the new value.
                Current = value;

                // Only Change broadcasts, so InternallyChange updates state and the marshaller
                // without waking external-change subscribers.
                _messenger.Send(new ExternallyChangedMessage(value), null);
                _actionMarshaller.Begin(Current);
            }
        }

        public void InternallyChange(Maybe<Id<Dog>> value)
        {
            if (!Current.Equals(value))
            {
                Current = value;

                _actionMarshaller.Begin(Current);
            }
        }

        public void Init()
        {
            _actionMarshaller.Begin(Current);
        }

        private class ChangedMessage : IMessage
        {
            public ChangedMessage(Maybe<Id<Dog>> dogId)
            {
                DogId = dogId;
            }

            public Maybe<Id<Dog>> DogId { get; }
        }

        /// <summary>
        /// This class is private, so only this class can send this message or subscribe to it.
        /// Every external-change subscription therefore goes through RegisterForExternalChanges.
        /// </summary>
        private class ExternallyChangedMessage : IMessage
        {
            public ExternallyChangedMessage(Maybe<Id<Dog>> dogId)
            {
                DogId = dogId;
            }

            public Maybe<Id<Dog>> DogId { get; }
        }
    }
}
