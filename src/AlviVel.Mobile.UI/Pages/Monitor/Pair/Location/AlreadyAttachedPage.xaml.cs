/*
 * Xamarin.Forms page whose layout comes from compiled XAML, typed to its page model through the
 * generic base class.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AlreadyAttachedPage : OrangeNavWhiteContentBasePage<PageModels.Monitor.Pair.Location.AlreadyAttachedPageModel>
	{
		public AlreadyAttachedPage ()
		{
			// Builds the controls declared in the XAML, so named elements stay null until this
			// runs.
			InitializeComponent ();
		}
    }
}
