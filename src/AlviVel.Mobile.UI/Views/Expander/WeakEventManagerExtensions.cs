/*
 * Adds a RaiseEvent extension that throws ArgumentNullException for a null manager and otherwise
 * passes sender, args and event name to HandleEvent.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Expander
{
    public static class WeakEventManagerExtensions
    {
        public static void RaiseEvent(
            this WeakEventManager weakEventManager,
            object sender,
            object eventArgs,
            string eventName)
        {
            if (weakEventManager is null) throw new ArgumentNullException(nameof(weakEventManager));

            weakEventManager.HandleEvent(sender, eventArgs, eventName);
        }
    }
}
