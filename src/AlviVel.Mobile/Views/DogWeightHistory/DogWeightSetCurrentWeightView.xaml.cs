/*
 * A reusable weight panel that shows either a dog's current weight with its unit or an out-of-date
 * update button. Bindable properties get no direct control logic: each property's static changed
 * callback pushes the new value into named child elements declared in the XAML part of this class.
 * Weight and unit values are formatted through converters using the culture read from the
 * IoC-resolved accessor at the time of the change. One command drives both the tap recognizer and
 * the update button.
 */
using System;
using System.Windows.Input;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Converters;
using AlviVel.Mobile.IoC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.DogWeightHistory
{
    [XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DogWeightSetCurrentWeightView : global::Xamarin.Forms.StackLayout
    {
        /// <summary>
        /// The command is two-way, unlike the three display properties, which only flow from source
        /// to control.
        /// </summary>
        public static readonly BindableProperty UpdateCurrentWeightCommandProperty = BindableProperty.Create("UpdateCurrentWeightCommand", typeof(ICommand), typeof(DogWeightSetCurrentWeightView), null, BindingMode.TwoWay, null, OnUpdateCurrentWeightCommandChanged, null, null, null);
        public static readonly BindableProperty IsWeightOutOfDateProperty = BindableProperty.Create("IsWeightOutOfDate", typeof(bool), typeof(DogWeightSetCurrentWeightView), false, BindingMode.OneWay, null, OnIsWeightOutOfDateChanged, null, null, null);
        public static readonly BindableProperty CurrentWeightValueProperty = BindableProperty.Create("CurrentWeightValue", typeof(double), typeof(DogWeightSetCurrentWeightView), null, BindingMode.OneWay, null, OnCurrentWeightValueChanged, null, null, null);
        public static readonly BindableProperty WeightUnitProperty = BindableProperty.Create("WeightUnit", typeof(WeightUnit), typeof(DogWeightSetCurrentWeightView), null, BindingMode.OneWay, null, OnWeightUnitChanged, null, null, null);
        /// <summary>
        /// Both converters are static, so all instances of this view share them.
        /// </summary>
        private static readonly DecimalPlaceValueConverter _decimalPlaceValueConverter = new DecimalPlaceValueConverter();
        private static readonly WeightUnitToTextConverter _weightUnitToTextConverter = new WeightUnitToTextConverter();
        /// <summary>
        /// Resolved in the static initializer, so the IoC container must be configured before this
        /// view type is first used, or type initialization fails.
        /// </summary>
        private static readonly ICultureAccessor _localise = AlviVelIoC.Resolve<ICultureAccessor>();

        public ICommand UpdateCurrentWeightCommand
        {
            get => (ICommand)GetValue(UpdateCurrentWeightCommandProperty);
            set => SetValue(UpdateCurrentWeightCommandProperty, value);
        }

        public bool IsWeightOutOfDate
        {
            get => (bool)GetValue(IsWeightOutOfDateProperty);
            set => SetValue(IsWeightOutOfDateProperty, value);
        }

        public double CurrentWeightValue
        {
            get => (double)GetValue(CurrentWeightValueProperty);
            set => SetValue(CurrentWeightValueProperty, value);
        }

        public WeightUnit WeightUnit
        {
            get => (WeightUnit)GetValue(WeightUnitProperty);
            set => SetValue(WeightUnitProperty, value);
        }

        public DogWeightSetCurrentWeightView()
        {
            this.InitializeComponent();
            // The changed callback does not run for the default value false, so it is called here
            // to hide the update button and show the weight value.
            OnIsWeightOutOfDateChanged(this, null, false);
        }

        private static void OnUpdateCurrentWeightCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is DogWeightSetCurrentWeightView control))
                return;

            // A null or non-command value leaves whatever command was attached before in place on
            // both targets.
            if (!(newValue is ICommand command))
                return;

            control.UpdateWeightRecognizer.Command = command;
            control.DogWeightHistoryOutOfDateUpdateButton.Command = command;
        }

        private static void OnIsWeightOutOfDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is DogWeightSetCurrentWeightView control))
                return;

            if (!(newValue is bool isOutOfDate))
                return;

            // The button and the weight value are always shown opposite each other, so exactly one
            // of them is visible.
            control.DogWeightHistoryOutOfDateUpdateButton.IsVisible = isOutOfDate;
            control.DogWeightHistoryCurrentWeightValue.IsVisible = !isOutOfDate;
        }

        private static void OnCurrentWeightValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The culture is read on each change, so a later culture switch does not reformat the
            // label until the weight changes again.
            newValue = _decimalPlaceValueConverter.Convert(newValue, null, null, _localise.GetCurrentCulture());

            if (!(bindable is DogWeightSetCurrentWeightView control))
                return;

            // If the converter returns anything other than a string, the label keeps its previous
            // text.
            if (!(newValue is string weightValue))
                return;

            control.DogWeightHistoryWeightValueLabel.Text = weightValue;
        }

        private static void OnWeightUnitChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Like the weight value, this converts before the type check, and a non-string result
            // leaves the unit label unchanged.
            newValue = _weightUnitToTextConverter.Convert(newValue, null, null, _localise.GetCurrentCulture());

            if (!(bindable is DogWeightSetCurrentWeightView control))
                return;

            if (!(newValue is string weightUnit))
                return;

            control.DogWeightHistoryWeightUnitLabel.Text = weightUnit;
        }
    }
}
