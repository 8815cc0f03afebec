/*
 * Defines a web view element that holds a URI and raw HTML as two-way bindable strings, plus one
 * string callback slot. A registered callback receives the data passed to InvokeAction until
 * Cleanup clears it. Registering again replaces the earlier callback.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class HybridWebView : View
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof(string),
            declaringType: typeof(HybridWebView),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.TwoWay);
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public static readonly BindableProperty HtmlDataProperty = BindableProperty.Create(
            propertyName: "HtmlData",
            returnType: typeof(string),
            declaringType: typeof(HybridWebView),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.TwoWay);
        public string HtmlData
        {
            get { return (string)GetValue(HtmlDataProperty); }
            set { SetValue(HtmlDataProperty, value); }
        }

        /// <summary>
        /// Holds at most one callback, and null means none is registered.
        /// </summary>
        Action<string> _action;
        public void RegisterAction(Action<string> callback)
        {
            _action = callback;
        }

        public void Cleanup()
        {
            _action = null;
        }

        public void InvokeAction(string data)
        {
            // Calls made with no callback, or with null data, are dropped silently instead of
            // throwing.
            if (_action == null || data == null)
            {
                return;
            }
            _action.Invoke(data);
        }
    }
}
