/*
 * A Xamarin.Forms content view that fills itself with the brand background colour and exposes a
 * bindable command, so a page can attach an action through data binding.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Monitor.Gatekeeper
{
	public class GatekeeperContentView : ContentView
	{
		public GatekeeperContentView()
		{
			this.BackgroundColor = Brand.FetchBackgroundColour;
		}
		public ICommand ActionCommand
			{
				get => (ICommand)GetValue(ActionCommandProperty);
				set => SetValue(ActionCommandProperty, value);
			}

		/// <summary>
		/// OneWay binding carries the source's command into the view, and the null arguments
		/// register no validation or change callbacks.
		/// </summary>
		public static BindableProperty ActionCommandProperty = BindableProperty.Create(nameof(ActionCommand), typeof(ICommand), typeof(GatekeeperContentView), default(ICommand), BindingMode.OneWay, null, null, null, null, null);
		}
}
