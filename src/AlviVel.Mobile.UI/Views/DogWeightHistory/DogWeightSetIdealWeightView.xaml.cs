/*
 * A Xamarin.Forms layout that shows a dog's ideal weight with its unit, or a prompt to set one.
 * Each bindable property has a change callback that writes directly to named XAML children instead
 * of using XAML bindings. The weight and unit are turned into text with the current culture.
 * VisibilityFrame depends on both IsIdealWeightSet and DogIsPuppy, so the callbacks for both of
 * those properties recompute it with the same rule.
 */
using System.Windows.Input;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogWeightSetIdealWeightView : StackLayout
	{
        /// <summary>
        /// Shared by every instance. The culture accessor is resolved once, when the type is first
        /// used, so it must already be registered with StaticServiceProvider by then.
        /// </summary>
        static readonly DecimalPlaceValueConverter _decimalPlaceValueConverter = new DecimalPlaceValueConverter();
        static readonly WeightUnitToTextConverter _weightUnitToTextConverter = new WeightUnitToTextConverter();
        static readonly ICultureAccessor _localise = StaticServiceProvider.GetRequiredService<ICultureAccessor>();


        /// <summary>
        /// The callback only passes a non-null ICommand to the tap gesture. Setting null leaves the
        /// previous command attached.
        /// </summary>
        public static readonly BindableProperty UpdateIdealWeightCommandProperty = BindableProperty.Create(
            propertyName: "UpdateIdealWeightCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(DogWeightSetIdealWeightView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnUpdateIdealWeightCommandChanged);
		
		
		
		
		/// <summary>
		/// Controls which of the set and update buttons is shown, and whether the weight row is
		/// visible.
		/// </summary>
		public static readonly BindableProperty IsIdealWeightSetProperty = BindableProperty.Create(
			propertyName: "IsIdealWeightSet",
            returnType: typeof(bool),
            declaringType: typeof(DogWeightSetIdealWeightView),
            defaultValue: null,
            propertyChanged: OnIsIdealWeightSetChanged);
            
		
        /// <summary>
        /// Shown only as text produced by the decimal-place converter, never as the raw double.
        /// </summary>
        public static readonly BindableProperty IdealWeightProperty = BindableProperty.Create(
	        propertyName: "IdealWeight",
	        returnType: typeof(double),
	        declaringType: typeof(DogWeightSetIdealWeightView),
	        defaultValue: null,
	        propertyChanged: OnIdealWeightChanged);


        public static readonly BindableProperty WeightUnitProperty = BindableProperty.Create(
	        propertyName: "WeightUnit",
	        returnType: typeof(WeightUnit),
	        declaringType: typeof(DogWeightSetIdealWeightView),
	        defaultValue: null,
	        propertyChanged: OnWeightUnitChanged);
        
        
        
        
        /// <summary>
        /// Defaults to true, so a new view hides VisibilityFrame until an ideal weight is set or
        /// the dog is marked as not a puppy.
        /// </summary>
        public static readonly BindableProperty DogIsPuppyProperty = BindableProperty.Create(
	        propertyName: "DogIsPuppy",
	        returnType: typeof(bool),
	        declaringType: typeof(DogWeightSetIdealWeightView),
	        defaultValue: true,
	        propertyChanged: OnDogIsPuppyChanged);


        public DogWeightSetIdealWeightView()
        {
            // Must run before the callback below, because the callbacks read named elements that
            // InitializeComponent creates.
            InitializeComponent();
            
            // With false and the default DogIsPuppy of true, this shows the set button and hides
            // the weight row, the update button and VisibilityFrame.
            OnIsIdealWeightSetChanged(this, null, false); // Trigger to initialse the view's internal state.
        }

        
        public ICommand UpdateIdealWeightCommand
        {
            get => (ICommand)GetValue(UpdateIdealWeightCommandProperty);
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


        static void OnUpdateIdealWeightCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The type test skips a null or non-command value, so the recognizer keeps its old
            // command.
            if (bindable is DogWeightSetIdealWeightView view && newValue is ICommand command)
            {
                view.SetIdealWeightGestureRecognizer.Command = command;
            }
        }
        
        
        static void OnIsIdealWeightSetChanged(BindableObject bindable, object oldValue, object newValue)
        {
	        if (bindable is DogWeightSetIdealWeightView view && newValue is bool isIdealWeightSet)
	        {
		        view.DogWeightHistoryIdealWeightStackLayout.IsVisible = isIdealWeightSet;
		        view.DogWeightHistoryUpdateIdealWeightButton.IsVisible = isIdealWeightSet;
		        view.DogWeightHistorySetIdealWeightButton.IsVisible = !isIdealWeightSet;
		        // Example: a puppy with no ideal weight gives false || !true, which is false, so
		        // the frame is hidden. An adult dog shows the frame even when no weight is set.
		        view.VisibilityFrame.IsVisible = isIdealWeightSet || !view.DogIsPuppy;
	        }
        }
        
        
        static void OnIdealWeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
	        // Conversion happens before the type check. If the converter returns anything other
	        // than a string, the label keeps its previous text.
	        newValue = _decimalPlaceValueConverter.Convert(newValue, null, null, _localise.GetCurrentCulture());
	        
            if (bindable is DogWeightSetIdealWeightView view && newValue is string idealWeightString)
            {
	            view.DogWeightHistoryIdealWeightLabel.Text = idealWeightString;
            }
        }
        
        
        static void OnWeightUnitChanged(BindableObject bindable, object oldValue, object newValue)
        {
	        // Uses the same pattern as the ideal weight: the unit is converted with the current
	        // culture, and a non-string result leaves the unit label unchanged.
	        newValue = _weightUnitToTextConverter.Convert(newValue, null, null, _localise.GetCurrentCulture());
	        
	        if (bindable is DogWeightSetIdealWeightView view && newValue is string weightUnitString)
	        {
		        view.DogWeightHistoryIdealWeightUnitLabel.Text = weightUnitString;
	        }
        }
        
        
        static void OnDogIsPuppyChanged(BindableObject bindable, object oldValue, object newValue)
        {
	        if (bindable is DogWeightSetIdealWeightView view && newValue is bool dogIsPuppy)
	        {
		        // Uses the incoming value instead of re-reading DogIsPuppy. This is the same rule
		        // as in OnIsIdealWeightSetChanged, so the frame is right whichever property
		        // changes last.
		        view.VisibilityFrame.IsVisible = view.IsIdealWeightSet || !dogIsPuppy;
	        } 
        }
	}
}
