/*
 * Typed publish/subscribe contract: callbacks registered per subscriber and message type receive a
 * sender object and the message.
 */
using System;


namespace AlviVel.Mobile.Messaging
{
	public interface IMessenger
	{
		void Send<TMessage>(TMessage message, object sender = null) where TMessage : IMessage;

		void Subscribe<TMessage>(object subscriber, Action<object, TMessage> callback) where TMessage : IMessage;

		void Unsubscribe<TMessage>(object subscriber) where TMessage : IMessage;
	}
}
