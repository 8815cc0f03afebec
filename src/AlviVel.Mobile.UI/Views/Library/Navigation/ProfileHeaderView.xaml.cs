/*
 * Holds a dog profile header's state as bindable properties: the photo, the name, whether dog
 * details show, whether the page is scrolled, and commands to edit the name and to close. Each
 * value is read and written through GetValue and SetValue, so bindings and direct setters share
 * one store.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    public partial class ProfileHeaderView : ContentView
    {
        public ProfileHeaderView()
        {
            InitializeComponent();

            // Makes the header fill the horizontal space its parent layout offers.
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// Defaults to false, so ShowDogDetails reads false until it is set or bound.
        /// </summary>
        public static BindableProperty ShowDogDetailsProperty = BindablePropertyCreator.Create((ProfileHeaderView self) => self.ShowDogDetails, false);

        public bool ShowDogDetails
        {
            get => (bool) GetValue(ShowDogDetailsProperty);
            set => SetValue(ShowDogDetailsProperty, value);
        }

        public static BindableProperty ProfilePhotoProperty = BindablePropertyCreator.Create((ProfileHeaderView self) => self.ProfilePhoto);

        public ImageSource ProfilePhoto
        {
            get => (ImageSource) GetValue(ProfilePhotoProperty);
            set => SetValue(ProfilePhotoProperty, value);
        }

        public static BindableProperty DogNameProperty = BindablePropertyCreator.Create((ProfileHeaderView self) => self.DogName);

        public string DogName
        {
            get => (string) GetValue(DogNameProperty);
            set => SetValue(DogNameProperty, value);
        }

        /// <summary>
        /// Defaults to false; nothing here tracks scrolling, so the value comes only from whoever
        /// sets or binds it.
        /// </summary>
        public static BindableProperty IsPageScrolledProperty = BindablePropertyCreator.Create((ProfileHeaderView self) => self.IsPageScrolled, false);

        public bool IsPageScrolled
        {
            get => (bool) GetValue(IsPageScrolledProperty);
            set => SetValue(IsPageScrolledProperty, value);
        }

        /// <summary>
        /// Unlike the others, this property's name is written as a string literal, so renaming the
        /// property also needs this literal updated.
        /// </summary>
        public static readonly BindableProperty SelectEditDogNameCommandProperty = BindableProperty.Create("SelectEditDogNameCommand", typeof(ICommand), typeof(ProfileHeaderView));

        public ICommand SelectEditDogNameCommand
        {
            get => (ICommand) GetValue(SelectEditDogNameCommandProperty);
            set => SetValue(SelectEditDogNameCommandProperty, value);
        }

        public static BindableProperty CloseCommandProperty = BindablePropertyCreator.Create((ProfileHeaderView self) => self.CloseCommand);

        public ICommand CloseCommand
        {
            get => (ICommand) GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }
    }
}
