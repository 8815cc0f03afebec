/*
 * A year cell for the dog weight history list, built entirely by its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogWeightYearViewCell : ViewCell
    {
        public DogWeightYearViewCell()
        {
            InitializeComponent();
        }
    }
}
