/*
 * Displays a dog's ideal weight with its unit and switches between a "set" and an "update" button,
 * driven entirely by bindable properties. Each property's change callback pushes the new value
 * straight into named XAML elements; nothing reads those elements back. Ideal weight and unit go
 * through shared converters using the current culture before they reach their labels. Two
 * callbacks update VisibilityFrame, each combining its own new value with the other property's
 * current value.
 */
using System;
using System.Windows.Input;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Converters;
using AlviVel.Mobile.IoC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.DogWeightHistory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DogWeightSetIdealWeightView : StackLayout
	{
		/// <summary>
		/// Converter and culture-accessor instances are created once per type and shared by every
		/// view; the culture itself is fetched again on each change.
		/// </summary>
		private static readonly DecimalPlaceValueConverter _decimalPlaceValueConverter = new DecimalPlaceValueConverter();
		private static readonly WeightUnitToTextConverter _weightUnitToTextConverter = new WeightUnitToTextConverter();
		private static readonly ICultureAccessor _localise = AlviVelIoC.Resolve<ICultureAccessor>();

		public static readonly BindableProperty UpdateIdealWeightCommandProperty = BindableProperty.Create(nameof(UpdateIdealWeightCommand), typeof(ICommand),
			typeof(DogWeightSetIdealWeightView), null, BindingMode.OneWay, propertyChanged: OnUpdateIdealWeightCommandChanged);
		public static readonly BindableProperty IsIdealWeightSetProperty = BindableProperty.Create(nameof(IsIdealWeightSet), typeof(bool),
			typeof(DogWeightSetIdealWeightView), null, BindingMode.TwoWay, propertyChanged: OnIsIdealWeightSetChanged);
		public static readonly BindableProperty IdealWeightProperty = BindableProperty.Create(nameof(IdealWeight), typeof(double),
			typeof(DogWeightSetIdealWeightView), null, BindingMode.TwoWay, propertyChanged: OnIdealWeightChanged);
		public static readonly BindableProperty WeightUnitProperty = BindableProperty.Create(nameof(WeightUnit), typeof(WeightUnit),
			typeof(DogWeightSetIdealWeightView), null, BindingMode.TwoWay, propertyChanged: OnWeightUnitChanged);
		/// <summary>
		/// Defaults to true, so VisibilityFrame starts hidden until an ideal weight is set or the
		/// dog is marked as not a puppy.
		/// </summary>
		public static readonly BindableProperty DogIsPuppyProperty = BindableProperty.Create(nameof(DogIsPuppy), typeof(bool),
			typeof(DogWeightSetIdealWeightView), true, BindingMode.TwoWay, propertyChanged: OnDogIsPuppyChanged);

		public DogWeightSetIdealWeightView()
		{
			InitializeComponent();

			// Applies the "not set" layout before any binding arrives: the weight row and update
			// button are hidden, the set button is shown, and the frame is hidden while DogIsPuppy
			// is still true.
			OnIsIdealWeightSetChanged(this, null, false);
		}

		public ICommand UpdateIdealWeightCommand
		{
			get => (ICommand) GetValue(UpdateIdealWeightCommandProperty);
			set => SetValue(UpdateIdealWeightCommandProperty, value);
		}
		public bool IsIdealWeightSet
		{
			get => (bool) GetValue(IsIdealWeightSetProperty);
			set => SetValue(IsIdealWeightSetProperty, value);
		}
		public double IdealWeight
		{
			get => (double) GetValue(IdealWeightProperty);
			set => SetValue(IdealWeightProperty, value);
		}
		public WeightUnit WeightUnit
		{
			get => (WeightUnit) GetValue(WeightUnitProperty);
			set => SetValue(WeightUnitProperty, value);
		}
		public bool DogIsPuppy
		{
			get => (bool) GetValue(DogIsPuppyProperty);
			set => SetValue(DogIsPuppyProperty, value);
		}

		/// <summary>
		/// A null or non-ICommand value leaves the gesture recognizer's previous command in place
		/// rather than clearing it.
		/// </summary>
		private static void OnUpdateIdealWeightCommandChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is DogWeightSetIdealWeightView view)
			{
				if (newValue is ICommand command)
				{
					view.SetIdealWeightGestureRecognizer.Command = command;
				}
			}
		}
		private static void OnIsIdealWeightSetChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is DogWeightSetIdealWeightView view)
			{
				if (newValue is bool isIdealWeightSet)
				{
					view.DogWeightHistoryIdealWeightStackLayout.IsVisible = isIdealWeightSet;
					view.DogWeightHistoryUpdateIdealWeightButton.IsVisible = isIdealWeightSet;
					view.DogWeightHistorySetIdealWeightButton.IsVisible = !isIdealWeightSet;
					// The frame is hidden only for a puppy without an ideal weight; for example,
					// set = false with DogIsPuppy = false still shows it.
					view.VisibilityFrame.IsVisible = isIdealWeightSet || !view.DogIsPuppy;
				}
			}
		}
		private static void OnIdealWeightChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// The raw double is turned into culture-formatted text first; if the converter returns
			// anything other than a string, the label keeps its old text.
			newValue = _decimalPlaceValueConverter.Convert(newValue, null, null, _localise.GetCurrentCulture());

			if (bindable is DogWeightSetIdealWeightView view)
			{
				if (newValue is string text)
				{
					view.DogWeightHistoryIdealWeightLabel.Text = text;
				}
			}
		}
		private static void OnWeightUnitChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// Same pattern as the weight: the unit is converted to text with the current culture,
			// and a non-string result leaves the unit label unchanged.
			newValue = _weightUnitToTextConverter.Convert(newValue, null, null, _localise.GetCurrentCulture());

			if (bindable is DogWeightSetIdealWeightView view)
			{
				if (newValue is string text)
				{
					view.DogWeightHistoryIdealWeightUnitLabel.Text = text;
				}
			}
		}
		private static void OnDogIsPuppyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is DogWeightSetIdealWeightView view)
			{
				if (newValue is bool dogIsPuppy)
				{
					// Recomputes the same visibility rule as the IsIdealWeightSet callback, using
					// this new puppy flag and the current IsIdealWeightSet value, so either
					// property changing keeps the frame consistent.
					view.VisibilityFrame.IsVisible = view.IsIdealWeightSet || !dogIsPuppy;
				}
			}
		}
	}
}
