/*
 * Prepares a modal page announcing that the currently selected dog has moved to a new tier. Init
 * reads the dog from the DogSelectorPageModel resolved from the IoC container, not from its
 * caller. It then fills the message, tier and profile image the view binds to, and
 * CancelModalCommand closes the page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Points
{
    public class TierChangeNotificationPageModel : AlviVelPageModel
    {
        public TierChangeNotificationPageModel()
        {
            CancelModalCommand = BaseCommand.FromTask(t => CancelModal());
        }

        public void Init(Guid tierId)
        {
            // If SelectedDog is null, reading dog.Name below throws.
            var dog = AlviVelIoC.Resolve<DogSelectorPageModel>().SelectedDog;
            NewTier = new TierViewModel(tierId, Sdk.Resources.Localisation.PointsResources.DogTierSilver, 10000);
            // PointsMovedTier is a format string whose placeholder receives the dog's name.
            Message = string.Format(Resources.DogsResources.PointsMovedTier, dog.Name);
            ProfileImageSource = DogProfileImageHelper.LoadAlviVelImageSource(this, dog, L);
        }

        public ICommand CancelModalCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public string Message
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        public TierViewModel NewTier
        {
            get { return GetField<TierViewModel>(); }
            set { SetField(value); }
        }

        public ImageSource ProfileImageSource
        {
            get { return GetField<ImageSource>(); }
            set { SetField(value); }
        }

        private async Task CancelModal()
        {
            try
            {
                // As on the tariff page, ArgumentOutOfRangeException is ignored and other
                // exceptions are logged, so none escape the command.
                await this.PopModalPageAsync();
            }
            catch (ArgumentOutOfRangeException)
            {
                //already at top
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
        }
    }
}
