/*
 * Panel showing a sponsor logo for the dog when one exists. UpdateForDog stores the dog, then runs
 * the logo lookup through BackgroundTasks. The sponsor logo service gives an optional logo id, the
 * image service supplies a local file path for it, and that path becomes LogoImageSource.
 * HasSponsor records whether an id was found.
 */
using AlviVel.Common.Async;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Images;
using AlviVel.Mobile.UI.Services.Images.SponsorLogo;
using AlviVel.Mobile.UI.Services.Profile;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class SponsorPanelViewModel : ProfilePanelViewModel, ISponsorPanelViewModel
    {
        private readonly ISponsorLogoService _sponsorLogoService;
        private readonly IImageService _imageService;
        private Dog _dog;

        public SponsorPanelViewModel(IProfileComponentService profileComponentService, ISponsorLogoService sponsorLogoService, IImageService imageService)
            : base(profileComponentService)
        {
            _sponsorLogoService = sponsorLogoService;
            _imageService = imageService;
        }

        protected override async Task UpdateForDog(Dog dog)
        {
            _dog = dog;

            await UpdateSponsorLogo();
        }

        private async Task UpdateSponsorLogo()
        {
            await new BackgroundTasks(L).StartInBackground(async () =>
            {
                var maybeSponsorId = await _sponsorLogoService.GetLogoId(_dog.Id);

                if (maybeSponsorId.HasValue)
                {
                    // LogoImageSource is set inside the path callback, and HasSponsor is set only
                    // after AcquirePath has been awaited.
                    await _imageService.AcquirePath(maybeSponsorId.Value, path => LogoImageSource = new FileImageSource { File = path });

                    HasSponsor = true;
                }
                else
                {
                    // With no sponsor id, HasSponsor is cleared but any earlier LogoImageSource is
                    // left in place.
                    HasSponsor = false;
                }
            }, nameof(UpdateSponsorLogo));
        }

        public override string AutomationId => "SponsorPanel";

        public bool HasSponsor
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public FileImageSource LogoImageSource
        {
            get => GetField<FileImageSource>();
            set => SetField(value);
        }
    }
}
