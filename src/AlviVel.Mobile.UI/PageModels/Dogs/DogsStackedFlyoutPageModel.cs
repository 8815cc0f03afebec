/*
 * Supplies the icon and the title for the dogs area, where the title is fetched from the area
 * title service each time the page appears, seeded with the DogsParentTabTitle resource.
 */
using AlviVel.Mobile.UI.Services.Pack;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs
{
    using static AlviVel.Mobile.UI.Resources.DogsResources;

    public class DogsStackedFlyoutPageModel : BasePageModel, INavigationPageModel
    {
        private readonly IAreaTitleService _areaTitleService;
        public string Icon { get; set; } = "myDogs.png";

        public DogsStackedFlyoutPageModel(IAreaTitleService areaTitleService)
        {
            _areaTitleService = areaTitleService;
        }

        public override async void OnAppearing()
        {
            // Awaited before base.OnAppearing, so the base appearing logic runs only after Title
            // has been set.
            Title = await _areaTitleService.GetDogsTitle(DogsParentTabTitle);
            base.OnAppearing();
        }

        public string Title { get => GetField<string>(); set => SetField(value); }
    }
}
