/*
 * Wraps Xamarin.Forms MessagingCenter and uses each message type's full name as the message name,
 * so a subscription only sees messages of its own type.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.Messaging
{
    public class FormsMessenger : IMessenger
    {
        public void Send<TMessage>(TMessage message, object sender = null) where TMessage : IMessage
        {
            // A new object replaces a null sender, so MessagingCenter always gets a sender.
            if (sender == null)
            {
                sender = new object();
            }

            MessagingCenter.Send(sender, typeof(TMessage).FullName, message);
        }

        public void Subscribe<TMessage>(object subscriber, Action<object, TMessage> callback) where TMessage : IMessage
        {
            MessagingCenter.Subscribe(subscriber, typeof(TMessage).FullName, callback);

        }

        public void Unsubscribe<TMessage>(object subscriber) where TMessage : IMessage
        {
            // The sender type must stay object here, as in Send and Subscribe, or MessagingCenter
            // would look under a different key.
            MessagingCenter.Unsubscribe<object, TMessage>(subscriber, typeof(TMessage).FullName);
        }
    }
}
