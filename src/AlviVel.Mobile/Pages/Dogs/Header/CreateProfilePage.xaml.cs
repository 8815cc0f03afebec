/*
 * Scrolls the dog profile scroller to the top or bottom, either when a ScrollMessage arrives
 * through the messenger or on its own when the page appears. The subscription only lasts from
 * OnAppearing to OnDisappearing. A flag saved on disappearing means the automatic scroll to the
 * bottom happens only once HasAlviVelMonitor first becomes true, not on every later return to the
 * page.
 */
using System;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;
namespace AlviVel.Mobile.Pages.Dogs.Header
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class CreateProfilePage : OrangeNavWhiteContentBasePage<CreateProfilePageModel>
    {
        /// <summary>
        /// Holds HasAlviVelMonitor as it was when the page last disappeared; it starts false.
        /// </summary>
        bool _hasAlviVelAttached;
        readonly IMessenger _messenger;
        public CreateProfilePage () : this(AlviVelIoC.Resolve<IMessenger> ())
        {

        }

        public CreateProfilePage (IMessenger messenger)
        {
            InitializeComponent ();
            HasFullScreenOverlay = true;
            _messenger = messenger;
        }

        protected override void OnAppearing ()
        {
            base.OnAppearing ();
            // Subscribes on every appearance and is paired with the Unsubscribe in OnDisappearing,
            // so messages are not handled while the page is hidden.
            _messenger.Subscribe<ScrollMessage> (this, HandleScrollMessage);
            if (!_hasAlviVelAttached && this.GetPageModel ().HasAlviVelMonitor)
            {
                ScrollTo (ScrollMessage.To.Bottom);
            }
        }

        protected override void OnDisappearing ()
        {
            _messenger.Unsubscribe<ScrollMessage> (this);
            _hasAlviVelAttached = this.GetPageModel ().HasAlviVelMonitor;
            base.OnDisappearing ();
        }

        void HandleScrollMessage (object sender, ScrollMessage scrollMessage)
        {
            // A null message is ignored rather than dereferenced.
            if (scrollMessage == null)
            {
                return;
            }

            ScrollTo (scrollMessage.Where);
        }

        void ScrollTo (ScrollMessage.To where)
        {
            switch (where)
            {
            case ScrollMessage.To.Bottom:
                Device.BeginInvokeOnMainThread (async () =>
                {
                    // Waits 222 ms on the main thread before reading the layout sizes below.
                    await System.Threading.Tasks.Task.Delay (222);

                    double scrollTo;
                    if (PlatformHelper.IsAndroid)
                    {
                        scrollTo = DogProfileBodyContent.Height;
                    }
                    else
                    {
                        // The largest offset that keeps the bottom in view: for example, content
                        // 1500 high in a 600 high scroller gives 900.
                        scrollTo = DogProfileScroller.ContentSize.Height - DogProfileScroller.Height;
                    }

                    await DogProfileScroller.ScrollToAsync (0, scrollTo, true);
                });
                break;
            case ScrollMessage.To.Top:
                Device.BeginInvokeOnMainThread (async () =>
                {
                    await System.Threading.Tasks.Task.Delay (100);
                    await DogProfileScroller.ScrollToAsync (0, 0, true);
                });
                break;
            }
        }
    }
}
