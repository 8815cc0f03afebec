/*
 * A StackLayout-based view that holds a dog's current weight, its unit, an out-of-date flag and a
 * command to update the weight, for parent pages to bind. Each value lives in the Xamarin.Forms
 * bindable property system rather than in a backing field. Because of that, data bindings, styles
 * and property-change notifications all go through the static property fields.
 */
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Mobile.UI.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogWeightSetCurrentWeightView : Xamarin.Forms.StackLayout
    {

        #region Bindable Properties
        /// <summary>
        /// Registers the command under the wrapper property's name, so bindings written against
        /// UpdateCurrentWeightCommand resolve to this field. Its default is null until a binding or
        /// caller supplies a command.
        /// </summary>
        public static readonly BindableProperty UpdateCurrentWeightCommandProperty =
        BindableProperty.Create(propertyName: nameof(UpdateCurrentWeightCommand),
                                returnType: typeof(ICommand),
                                declaringType: typeof(DogWeightSetCurrentWeightView),
                                defaultValue: null);

        public ICommand UpdateCurrentWeightCommand
        {
            get => (ICommand)GetValue(UpdateCurrentWeightCommandProperty);
            set => SetValue(UpdateCurrentWeightCommandProperty, value);
        }

        /// <summary>
        /// Defaults to false, so the view reports the weight as current until something binds or
        /// sets true.
        /// </summary>
        public static readonly BindableProperty IsWeightOutOfDateProperty =
        BindableProperty.Create(propertyName: nameof(IsWeightOutOfDate),
                                returnType: typeof(bool),
                                declaringType: typeof(DogWeightSetCurrentWeightView),
                                defaultValue: default(bool));

        public bool IsWeightOutOfDate
        {
            get => (bool)GetValue(IsWeightOutOfDateProperty);
            set => SetValue(IsWeightOutOfDateProperty, value);
        }

        /// <summary>
        /// Defaults to 0.0 when nothing is bound.
        /// </summary>
        public static readonly BindableProperty CurrentWeightValueProperty =
        BindableProperty.Create(propertyName: nameof(CurrentWeightValue),
                                returnType: typeof(double),
                                declaringType: typeof(DogWeightSetCurrentWeightView),
                                defaultValue: default(double));

        public double CurrentWeightValue
        {
            get => (double)GetValue(CurrentWeightValueProperty);
            set => SetValue(CurrentWeightValueProperty, value);
        }

        /// <summary>
        /// Default is default(WeightUnit) when no unit is bound.
        /// </summary>
        public static readonly BindableProperty WeightUnitProperty =
        BindableProperty.Create(propertyName: nameof(WeightUnit),
                                returnType: typeof(WeightUnit),
                                declaringType: typeof(DogWeightSetCurrentWeightView),
                                defaultValue: default(WeightUnit));

        public WeightUnit WeightUnit
        {
            get => (WeightUnit)GetValue(WeightUnitProperty);
            set => SetValue(WeightUnitProperty, value);
        }
        #endregion Bindable Properties

        public DogWeightSetCurrentWeightView()
        {
            // Builds the children declared in the XAML, which is compiled at build time because of
            // the XamlCompilation attribute.
            InitializeComponent();
        }
    }
}
