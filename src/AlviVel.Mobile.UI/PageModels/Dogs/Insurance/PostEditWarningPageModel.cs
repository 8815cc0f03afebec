/*
 * Backs a warning modal whose single OK command closes it.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public class PostEditWarningPageModel : AlviVelPageModel
    {
        public PostEditWarningPageModel(IModalService modalService)
        {
            // The modal service is captured by the lambda, so no field is needed.
            OkCommand = new BaseCommand( async _ => { await modalService.Pop(); });
        }
        public ICommand OkCommand { get; }
    }
}
