/*
 * Opens the dog profile as a modal. Each method removes any cached DogProfilePageModel page type
 * and resolves a new page model from the static service provider. It then passes that model to
 * GetPageFromCache and pushes DogProfileNavigationPageModel through the modal service.
 * OpenDogProfileOf first initialises the model from the given dog; OpenDogProfileOfCurrentDog
 * leaves it as resolved.
 */
using AlviVel.Mobile.UI.Services.Pages;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Profile
{
    public class DogProfileLauncher : IDogProfileLauncher
    {
        private readonly IModalService _modalService;

        public DogProfileLauncher(IModalService modalService)
        {
            _modalService = modalService;
        }

        public async Task OpenDogProfileOf(Dog modelDog)
        {
            var baseFactory = StaticServiceProvider.GetRequiredService<IBaseFactory>();
            // Removal comes before the model is resolved and looked up, so the lookup below is
            // made after the cached entry for this page type is cleared.
            baseFactory.RemovePageTypeFromCache<DogProfilePageModel>();
            
            var dogProfilePageModel = StaticServiceProvider.GetRequiredService<DogProfilePageModel>();
            // Awaited before the page lookup and the push, so the model holds the given dog's data
            // by the time the modal is pushed.
            await dogProfilePageModel.InitFromDog(modelDog);

            baseFactory.GetPageFromCache(dogProfilePageModel);

            await _modalService.Push<DogProfileNavigationPageModel>();
        }

        public async Task OpenDogProfileOfCurrentDog()
        {
            var baseFactory = StaticServiceProvider.GetRequiredService<IBaseFactory>();
            baseFactory.RemovePageTypeFromCache<DogProfilePageModel>();
            
            var dogProfilePageModel = StaticServiceProvider.GetRequiredService<DogProfilePageModel>();
            
            baseFactory.GetPageFromCache(dogProfilePageModel);

            await _modalService.Push<DogProfileNavigationPageModel>();
        }
    }
}
