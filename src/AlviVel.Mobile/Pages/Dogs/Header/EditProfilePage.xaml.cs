/*
 * Code-behind for a dog profile editing page that scrolls its content when a ScrollMessage arrives
 * and tells its page model when the dog name has been edited. The ScrollMessage subscription is
 * made in the constructor, renewed in OnAppearing, and removed in OnDisappearing and Dispose. The
 * dog name's trimmed value is recorded on focus and compared again when focus leaves.
 */
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Utilities;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Dogs.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : IDisposable
    {
        #region Class Member Variables.

        private string _initialDogName;
        private readonly IMessenger _messenger;

        #endregion Class Member Variables.

        #region Constructors.

        /// <summary>
        /// Parameterless constructor gets the messenger from the IoC container and passes it to the
        /// main constructor.
        /// </summary>
        public EditProfilePage() : this(IoC.AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public EditProfilePage(IMessenger messenger)
        {
            InitializeComponent();

            HasFullScreenOverlay = true;

            _messenger = messenger;

            _messenger.Subscribe<ScrollMessage>(this, HandleScrollMessage);
        }

        #endregion Constructors.

        #region Overridden Methods.

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unsubscribing before subscribing resets the registration, so the handler is not
            // added again on top of the constructor's subscription.
            _messenger.Unsubscribe<ScrollMessage>(this);
            _messenger.Subscribe<ScrollMessage>(this, HandleScrollMessage);
        }

        protected override void OnDisappearing()
        {
            _messenger.Unsubscribe<ScrollMessage>(this);

            base.OnDisappearing();
        }

        #endregion Overridden Methods.

        #region Class Methods.

        private void HandleScrollMessage(object sender, ScrollMessage scrollMessage)
        {
            switch (scrollMessage.Where)
            {
                case ScrollMessage.To.Bottom:
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Waits 222 ms, then reads the layout sizes on the main thread.
                        await Task.Delay(222);
                        // Off Android the target is the maximum scroll offset, for example a
                        // content height of 1500 and a viewport of 600 give 900.
                        var scrollToAmount = PlatformHelper.IsAndroid
                            ? DogProfileBodyContent.Height
                            : DogProfileScroller.ContentSize.Height - DogProfileScroller.Height;
                        await DogProfileScroller.ScrollToAsync(0, scrollToAmount, true);
                    });

                    break;
                }

                case ScrollMessage.To.Top:
                {
                    Device.BeginInvokeOnMainThread(async () => await DogProfileScroller.ScrollToAsync(0, 0, true));
                    break;
                }
            }
        }

        private void HandleDogNameUnfocused()
        {
            // Both values are trimmed, so "Rex " and "Rex" count as the same name and do not
            // notify the page model.
            if (_initialDogName != DogProfileDogName.Value.Trim())
            {
                this.ExecuteOnPageModel<EditProfilePageModel>(pm => pm.OnEditableFieldChanged());
            }
        }

        private void HandleDogNameFocused()
        {
            _initialDogName = DogProfileDogName.Value.Trim();
        }

        public void Dispose()
        {
            // Removes the subscription so the messenger stops delivering scroll messages to this
            // page.
            _messenger.Unsubscribe<ScrollMessage>(this);
        }

        #endregion Class Methods.
    }
}
