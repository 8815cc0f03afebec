/*
 * Code-behind that ties this page to RecordWalksAdvertPageModel through AlviVelBasePage and only
 * loads its compiled XAML.
 */
using AlviVel.Common;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks.Recording;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecordWalksAdvertPage : AlviVelBasePage<RecordWalksAdvertPageModel>
	{
		public RecordWalksAdvertPage ()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
