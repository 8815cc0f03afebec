/*
 * Code-behind for a compiled XAML panel that adds one bindable property, a file-based logo image,
 * which parent views can set or bind.
 */
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SponsorPanel
    {
        /// <summary>
        /// The lambda points the helper at the LogoImageSource wrapper below, which reads and
        /// writes its value through this field.
        /// </summary>
        public readonly static BindableProperty LogoImageSourceProperty = BindablePropertyCreator.Create<SponsorPanel, FileImageSource>(
            p => p.LogoImageSource);

        public FileImageSource LogoImageSource
        {
            get => (FileImageSource) GetValue(LogoImageSourceProperty);
            set => SetValue(LogoImageSourceProperty, value);
        }

        public SponsorPanel()
        {
            InitializeComponent();
        }
    }
}
