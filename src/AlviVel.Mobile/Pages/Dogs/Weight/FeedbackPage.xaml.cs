/*
 * Builds the page from its compiled XAML and keeps the application state and messenger it is
 * given, taking both from the container when created without arguments.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Weight;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Weight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : AlviVelBasePage<FeedbackPageModel>
    {
        private readonly IApplicationState _state;
        private readonly IMessenger _messenger;

        /// <summary>
        /// Resolves both dependencies from the container and passes them to the constructor below,
        /// so both ways of creating the page set up the same fields.
        /// </summary>
        public FeedbackPage() : this(AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public FeedbackPage(IApplicationState state, IMessenger messenger)
        {
            InitializeComponent();
            _state = state;
            _messenger = messenger;
        }
    }
}
