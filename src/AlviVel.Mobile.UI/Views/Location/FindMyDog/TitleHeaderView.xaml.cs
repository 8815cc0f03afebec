/*
 * A header view that holds a dog's name, a cancel command, and the state for battery and
 * signal-strength indicators as bindable properties, so a parent page can bind to them and the
 * view's compiled XAML can show them. Each property pairs a public static BindableProperty, built
 * from an expression that selects its wrapper property, with a CLR wrapper that reads and writes
 * through GetValue and SetValue. Bindings and code setters therefore share one stored value.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using AlviVel.Common.Location;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TitleHeaderView : ContentView
	{
		public static BindableProperty DogNameProperty =
			BindablePropertyCreator.Create<TitleHeaderView, string>(self => self.DogName);
		public string DogName
		{
			get => (string)GetValue(DogNameProperty);
			set => SetValue(DogNameProperty, value);
		}

		/// <summary>
		/// The command is only stored here. No code in this class invokes it.
		/// </summary>
		public static BindableProperty CancelCommandProperty =
			BindablePropertyCreator.Create<TitleHeaderView, ICommand>(self => self.CancelCommand);
		public ICommand CancelCommand
		{
			get => (ICommand)GetValue(CancelCommandProperty);
			set => SetValue(CancelCommandProperty, value);
		}
		
		/// <summary>
		/// These visibility flags are kept apart from the battery and signal values, so a value can
		/// be held while its indicator is hidden.
		/// </summary>
		public static BindableProperty BatteryIndicationVisibleProperty =
			BindablePropertyCreator.Create<TitleHeaderView, bool>(self => self.BatteryIndicationVisible);
		public bool BatteryIndicationVisible
		{
			get => (bool)GetValue(BatteryIndicationVisibleProperty);
			set => SetValue(BatteryIndicationVisibleProperty, value);
		}
		
		public static BindableProperty SignalStrengthIndicationVisibleProperty =
			BindablePropertyCreator.Create<TitleHeaderView, bool>(self => self.SignalStrengthIndicationVisible);
		public bool SignalStrengthIndicationVisible
		{
			get => (bool)GetValue(SignalStrengthIndicationVisibleProperty);
			set => SetValue(SignalStrengthIndicationVisibleProperty, value);
		}
		
		/// <summary>
		/// No range check is made here, so any double, including values outside 0 to 1, is stored
		/// as given.
		/// </summary>
		public static BindableProperty BatteryLevelFractionProperty =
			BindablePropertyCreator.Create<TitleHeaderView, double>(self => self.BatteryLevelFraction);
		public double BatteryLevelFraction
		{
			get => (double)GetValue(BatteryLevelFractionProperty);
			set => SetValue(BatteryLevelFractionProperty, value);
		}
		
		public static BindableProperty BatteryIsChargingProperty =
			BindablePropertyCreator.Create<TitleHeaderView, bool>(self => self.BatteryIsCharging);
		public bool BatteryIsCharging
		{
			get => (bool)GetValue(BatteryIsChargingProperty);
			set => SetValue(BatteryIsChargingProperty, value);
		}
		
		public static BindableProperty SignalStrengthProperty =
			BindablePropertyCreator.Create<TitleHeaderView, SignalStrength>(self => self.SignalStrength);
		public SignalStrength SignalStrength
		{
			get => (SignalStrength)GetValue(SignalStrengthProperty);
			set => SetValue(SignalStrengthProperty, value);
		}
		
		public TitleHeaderView()
		{
			// Loads the XAML, which the XamlCompilation attribute has compiled at build time.
			InitializeComponent();
		}
	}
}
