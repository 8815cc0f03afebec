using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// The fetch banner is shown for a dog with a Bluetooth monitor, whose data reaches the app only
    /// by fetching. Tapping it opens the fetch modal for that dog.
    /// </summary>
    public class FetchBannerViewModel : BaseViewModel, IFetchBannerViewModel
    {
        private readonly IFetchModalPusher _fetchModalPusher;
        private Dog _dog;
        private bool _needsFetch;

        public FetchBannerViewModel(IFetchModalPusher fetchModalPusher)
        {
            _fetchModalPusher = fetchModalPusher;
            FetchCommand = new BaseCommand(async _ => await Fetch());
        }

        public void Init(Dog dog, PossibleMonitorType possibleMonitorType)
        {
            _dog = dog;
            NeedsFetch = possibleMonitorType == PossibleMonitorType.Bluetooth;
        }

        public ICommand FetchCommand { get; }

        public bool NeedsFetch
        {
            get => _needsFetch;
            private set => SetField(ref _needsFetch, value);
        }

        private async Task Fetch()
        {
            if (_dog == null)
                return;

            await _fetchModalPusher.Push(_dog);
        }
    }
}
