/*
 * Code-behind for a Xamarin.Forms view that passes bindable property changes to its view model. At
 * construction the view resolves a DogFinderViewModel from the static service provider and stores
 * it in a bindable property. Each new DogsCurrentLocation value is handed to the view model's
 * UpdateDogPosition. Switching DogFinderActive calls Start or Stop on the view model.
 */
using System;
using System.Windows.Input;
using AlviVel.Common.Location;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog.DogFinder;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog.DogFinder
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DogFinderView
	{
		public static BindableProperty DogFinderViewModelProperty = BindablePropertyCreator
			.Create<DogFinderView, DogFinderViewModel>(
				self => self.DogFinderViewModel);
		
		public static BindableProperty TurnOffDogFinderCommandProperty = BindablePropertyCreator
			.Create<DogFinderView, ICommand>(
				self => self.TurnOffDogFinderCommand);
		
		public static BindableProperty DogsCurrentLocationProperty = BindablePropertyCreator
			.Create<DogFinderView, GeoPoint>(
				self => self.DogsCurrentLocation,
				propertyChanged: OnDogsCurrentLocationChanged);
		
		/// <summary>
		/// Defaults to false, so Start is not called until a true value arrives. Because the
		/// binding is two-way, changes made on the view flow back to the bound source.
		/// </summary>
		public static BindableProperty DogFinderActiveProperty = BindablePropertyCreator
			.Create<DogFinderView, bool>(
				self => self.DogFinderActive,
				false,
				BindingMode.TwoWay,
				propertyChanged: OnDogFinderActiveChanged);

		/// <summary>
		/// Chaining to the private constructor stores the view model before InitializeComponent
		/// runs, so XAML bindings to DogFinderViewModel already find it set.
		/// </summary>
		public DogFinderView() : this(StaticServiceProvider.GetRequiredService<DogFinderViewModel>())
		{
			InitializeComponent();
		}
		
		DogFinderView(DogFinderViewModel dogFinderViewModel)
		{
			DogFinderViewModel = dogFinderViewModel;
		}

		public DogFinderViewModel DogFinderViewModel
		{
			get => (DogFinderViewModel) GetValue(DogFinderViewModelProperty);
			set => SetValue(DogFinderViewModelProperty, value);
		}
		
		public ICommand TurnOffDogFinderCommand
		{
			get => (ICommand) GetValue(TurnOffDogFinderCommandProperty);
			set => SetValue(TurnOffDogFinderCommandProperty, value);
		}
		
		public GeoPoint DogsCurrentLocation
		{
			get => (GeoPoint) this.GetValue(DogsCurrentLocationProperty);
			set => SetValue(DogsCurrentLocationProperty, value);
		}

		/// <summary>
		/// Because the handler is async void, the property system does not wait for
		/// UpdateDogPosition to finish before continuing.
		/// </summary>
		static async void OnDogsCurrentLocationChanged(BindableObject bindable, GeoPoint oldValue,
			GeoPoint newValue)
		{
			await ((DogFinderView) bindable).DogFinderViewModel.UpdateDogPosition(newValue);
		}
	
		public bool DogFinderActive
		{
			get => (bool) GetValue(DogFinderActiveProperty);
			set => SetValue(DogFinderActiveProperty, value);
		}

		static void OnDogFinderActiveChanged(BindableObject bindable, bool oldIsActive, bool newIsActive)
		{
			DogFinderView view = ((DogFinderView) bindable);

			if (newIsActive)
			{
				view.DogFinderViewModel.Start();
			}
			else
			{
				view.DogFinderViewModel.Stop();
			}
		}
	}
}
