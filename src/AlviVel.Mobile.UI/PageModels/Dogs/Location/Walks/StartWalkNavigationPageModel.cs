/*
 * Empty page model, taking all its behaviour from BasePageModel.
 */
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms.Extensions;
using Behaviors;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks {
    public class StartWalkNavigationPageModel : BasePageModel { }
}
