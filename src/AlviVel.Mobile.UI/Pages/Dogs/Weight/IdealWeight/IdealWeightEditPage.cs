using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight
{
    [XamlFilePath("Pages/Dogs/Weight/IdealWeight/IdealWeightEditPage.xaml")]
    public partial class IdealWeightEditPage : AlviVelBasePage<IdealWeightEditPageModel>
    { }
}
