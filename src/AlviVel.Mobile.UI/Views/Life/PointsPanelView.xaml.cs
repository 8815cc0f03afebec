/*
 * Compiled Xamarin.Forms view that exposes a points balance and two navigation commands as
 * bindable properties, so a hosting page can bind them like any built-in property.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.PageModels.Dogs.Life;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PointsPanelView
	{
		/// <summary>
		/// Two-way by default, so a binding that gives no mode also writes values set on the view
		/// back to its source.
		/// </summary>
		public static readonly BindableProperty NavigateToPointsTariffCommandProperty =
			BindablePropertyCreator.Create<PointsPanelView, ICommand>(self => self.NavigateToPointsTariffCommand, defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty NavigateToPrizeStoreCommandProperty =
			BindablePropertyCreator.Create<PointsPanelView, ICommand>(self => self.NavigateToPrizeStoreCommand, defaultBindingMode: BindingMode.TwoWay);

		public static readonly BindableProperty PointsBalanceProperty =
			BindablePropertyCreator.Create<PointsPanelView, int>(self => self.PointsBalance, defaultBindingMode: BindingMode.TwoWay); 

		public PointsPanelView()
		{
			// Loads the compiled XAML; it must run before any element it declares is accessed.
			InitializeComponent();
		}

		public int PointsBalance
		{
			// The wrappers only call GetValue and SetValue, so bindings and direct assignments
			// share one stored value.
			get => (int)GetValue(PointsBalanceProperty);
			set => SetValue(PointsBalanceProperty, value);
		}

		public ICommand NavigateToPointsTariffCommand
		{
			get => (ICommand)GetValue(NavigateToPointsTariffCommandProperty);
			set => SetValue(NavigateToPointsTariffCommandProperty, value);
		}

		public ICommand NavigateToPrizeStoreCommand
		{
			get => (ICommand)GetValue(NavigateToPrizeStoreCommandProperty);
			set => SetValue(NavigateToPrizeStoreCommandProperty, value);
		}
	}
}
