/*
 * Subscribes to an observable of Subscription items and posts each notification to the UI thread
 * with Device.BeginInvokeOnMainThread. The action therefore runs later, not on the publisher's
 * thread.
 */
using System;
using AlviVel.Sdk.Subscriptions;
using Xamarin.Forms;

namespace AlviVel.Mobile.Extensions
{
    public static class ObservableExtensions
    {
        public static void SubscribeOnMainThread<T>(this IObservable<T> observable, Action<T> action) where T : Subscription
        {
            observable.Subscribe(obj =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    action(obj);
                });
            });
        }
    }
}
