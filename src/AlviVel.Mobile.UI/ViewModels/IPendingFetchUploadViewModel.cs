/*
 * View model for a pending fetch upload. WithRegistration takes an optional pull-to-refresh page
 * model and returns the view model, which allows chained setup. CheckCurrentState runs
 * asynchronously, and IsUploading and HasPendingFetch are settable flags.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.PageModels;

namespace AlviVel.Mobile.UI.ViewModels
{
    public interface IPendingFetchUploadViewModel
    {
        IPendingFetchUploadViewModel WithRegistration(Maybe<IPullToRefreshPageModel> observerMaybe);
        Task CheckCurrentState();
        bool IsUploading { get; set; }
        bool HasPendingFetch { get; set; }
        ICommand ButtonPressedCommand { get; }
    }
}
