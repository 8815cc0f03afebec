/*
 * Animates a progress bar sideways: Start records the bar's position, then slides it to x 0 over
 * the given time. Reset stops any running animation and moves it left of that recorded position.
 */
using AlviVel.Mobile.UI.Theme;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingBarView : ContentView
    {
        /// <summary>
        /// Set by Start and read by Reset; until Start runs it stays (0, 0).
        /// </summary>
        private (double x, double y) _startCoords;
        
        public LoadingBarView()
        {
            InitializeComponent();
        }

        public async Task Start(uint durationMilliseconds)
        {
            _startCoords = (this.ProgressBar.X, this.ProgressBar.Y);
            
            await Task.WhenAll(
                this.ProgressBar.TranslateTo(_startCoords.x, _startCoords.y, 250),
                this.ProgressBar.TranslateTo(0, this.ProgressBar.Y, durationMilliseconds, Easing.Linear));
        }

        public async Task Reset()
        {
            this.ProgressBar.CancelAnimations();
            // Moves one frame width left of the start, e.g. start x 0 and width 300 gives -300.
            await this.ProgressBar.TranslateTo(_startCoords.x - ProgressFrame.Width, _startCoords.y, 250);
        }
    }
}
