using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life
{
    /// <summary>
    /// View showing the total lifetime points.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LifetimePointsSummaryView : ContentView
    {
        /// <summary>
        /// The lifetime points property.
        /// </summary>
        public static readonly BindableProperty LifetimePointsProperty = BindableProperty.Create(
            nameof(LifetimePoints),
            typeof(int),
            typeof(PointsToGoSummaryView));

        /// <summary>
        /// Initializes a new instance of the <see cref="LifetimePointsSummaryView" /> class.
        /// </summary>
        public LifetimePointsSummaryView()
        {
            // Builds the label whose format argument binds to LifetimePoints via the Self
            // reference, wrapped as a one-item list.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the lifetime points.
        /// </summary>
        public int LifetimePoints
        {
            get => (int)this.GetValue(LifetimePointsProperty);
            // SetValue raises the change notification that refreshes the label's bound format
            // arguments.
            set => this.SetValue(LifetimePointsProperty, value);
        }
    }
}
