/*
 * A list cell whose layout comes entirely from its XAML, loaded by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.DogWeightHistory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DogWeightYearViewCell : ViewCell
	{
		#region Constructor

		public DogWeightYearViewCell()
		{
			InitializeComponent();
		}

		#endregion
	}
}
