/*
 * Returns a list of ComponentContentBaseViewModel, the same base type that bounds
 * IInsuranceComponentService.GetPageModel.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.Services.Insurance
{
    public interface IInsuranceComponentViewModels
    {
        List<ComponentContentBaseViewModel> GetViewModels();
    }
}
