using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Theme;

namespace AlviVel.Mobile.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconLinkView : Frame
    {
        public IconLinkView()
		{
            // InitializeComponent builds the XAML tree. The child bindings there use x:Reference
            // to this view, so they read its own Text, Icon and TappedCommand rather than whatever
            // BindingContext the hosting page passes down.
            InitializeComponent();
        }

        /// <summary>
        /// With the default null, a tap does nothing until the host supplies a command. OneWay
        /// means the view never pushes a value back to its source.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(
            "TappedCommand", //property name
            typeof(ICommand), //property type
            typeof(IconLinkView), //parent type (type in which the property is defined
            null, //default value
            BindingMode.OneWay,
            null, //validation delegate
            OnTappedCommandPropertyChanged);//property changed event handler

        public ICommand TappedCommand
        {
            get { return (ICommand)GetValue(TappedCommandProperty); }
            set { SetValue(TappedCommandProperty, value); }
        }

        private static void OnTappedCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The comparison is by reference, and a null new value is ignored by this handler.
            if (newValue != oldValue && null != newValue)
            {
                (bindable as IconLinkView).TappedCommand = (ICommand)newValue;
            }
        }

        /// <summary>
        /// Left null, the label shows no text.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
            "Text", //property name
            typeof(string), //property type
            typeof(IconLinkView), //parent type (type in which the property is defined
            null, //default value
            BindingMode.OneWay,
            null, //validation delegate
            OnTextPropertyChanged);//property changed event handler

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && null != newValue)
            {
                (bindable as IconLinkView).Text = (string)newValue;
            }
        }

        /// <summary>
        /// The string reaches Image.Source through a binding, so Xamarin.Forms converts it to an
        /// image source as a file name or URI.
        /// </summary>
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(
            "Icon", //property name
            typeof(string), //property type
            typeof(IconLinkView), //parent type (type in which the property is defined
            null, //default value
            BindingMode.OneWay,
            null, //validation delegate
            OnIconPropertyChanged);//property changed event handler

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        private static void OnIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && null != newValue)
            {
                (bindable as IconLinkView).Icon = (string)newValue;
            }
        }
    }
}
