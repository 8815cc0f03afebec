/*
 * A two-option selector control: tapping an option copies that option's text into Selected, and
 * each change of Selected runs UpdateElements. UpdateElements relabels both options, sets each
 * button's on or off image and colour, and, when a value arrives while the title still sits low,
 * slides the title up and shrinks it. A non-blank ErrorMessage jumps the title to the same reduced
 * size and position at once, with no animation. Selected and ErrorMessage bind two-way, so the tap
 * handlers' writes reach the bound source.
 */
using System;
using Xamarin.Forms;
using AlviVel.Mobile.Theme;

namespace AlviVel.Mobile.Views {
    public partial class SelectEntryView : ContentView {
        /// <summary>
        /// Read once from the XAML size, so both the shrink animation and MinimizeTitle scale from
        /// the original value and repeated shrinking never compounds.
        /// </summary>
        readonly double _normalFontSize;
        /// <summary>
        /// One Animation instance, reused by each title shrink in UpdateElements.
        /// </summary>
        Animation _animReduce;

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                propertyName: "Title",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay);
        
        /// <summary>
        /// Changes route through OnSelectedValueChanged to UpdateElements, the only place option
        /// labels and images are refreshed, so option text or images set after Selected stay unseen
        /// until Selected changes again.
        /// </summary>
        public static readonly BindableProperty SelectedProperty =
            BindableProperty.Create(
                propertyName: "Selected",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",                
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => OnSelectedValueChanged(bindable, (string)oldValue, (string)newValue));

        public static readonly BindableProperty Option1Property =
            BindableProperty.Create(
                propertyName: "Option1",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty Option1ImageOffProperty =
            BindableProperty.Create(
                propertyName: "Option1ImageOff",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty Option1ImageOnProperty =
            BindableProperty.Create(
                propertyName: "Option1ImageOn",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty Option2Property =
            BindableProperty.Create(
                propertyName: "Option2",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty Option2ImageOffProperty =
            BindableProperty.Create(
                propertyName: "Option2ImageOff",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty Option2ImageOnProperty =
            BindableProperty.Create(
                propertyName: "Option2ImageOn",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Two-way so that the empty string written by the tap handlers also clears the error in
        /// the bound source.
        /// </summary>
        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create(
                propertyName: "ErrorMessage",
                returnType: typeof(string),
                declaringType: typeof(SelectEntryView),
                defaultValue: "",
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => OnErrorChanged(bindable, (string)oldValue, (string)newValue));

        public SelectEntryView(){                        
            InitializeComponent();
            // Must follow InitializeComponent, which creates TitleLabel.
            _normalFontSize = TitleLabel.FontSize;
            _animReduce = new Animation(t => {
                // t runs from 0 to 1; with a normal size of 20, t = 1 gives 20 - 20 * 0.3 = 14,
                // the same 70% that MinimizeTitle sets.
                TitleLabel.FontSize = _normalFontSize - (_normalFontSize * 0.3 * t);
            },0,1);
            // Pointing both labels at this control makes their bindings resolve against its own
            // properties instead of an inherited context.
            TitleLabel.BindingContext = this;
            ValidationLabel.BindingContext = this;
        }
        
        public string Title
        {
            set{SetValue(TitleProperty, value);}
            get{return (string)GetValue(TitleProperty);}
        }

        public string Selected
        {    
            get{ return (string)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        public string Option1 {
            set{SetValue(Option1Property,value);}
            get{return (string)GetValue(Option1Property);}
        }
        public string Option1ImageOff {
            set{SetValue(Option1ImageOffProperty,value);}
            get{return (string)GetValue(Option1ImageOffProperty);}
        }
        public string Option1ImageOn
        {
            set{ SetValue(Option1ImageOnProperty, value); }
            get{ return (string)GetValue(Option1ImageOnProperty); }
        }

        public string Option2
        {
            set{ SetValue(Option2Property, value); }
            get{ return (string)GetValue(Option2Property); }
        }
        public string Option2ImageOff
        {
            set{ SetValue(Option2ImageOffProperty, value); }
            get{ return (string)GetValue(Option2ImageOffProperty); }
        }
        public string Option2ImageOn
        {
            set{ SetValue(Option2ImageOnProperty, value); }
            get{ return (string)GetValue(Option2ImageOnProperty); }
        }

        public string ErrorMessage
        {
            set{ SetValue(ErrorMessageProperty, value); }
            get{ return (string)GetValue(ErrorMessageProperty); }
        }

        /// <summary>
        /// Setting Selected refreshes the visuals synchronously through the property callback
        /// before the error is cleared; clearing it does not restore the title size, since
        /// OnErrorChanged ignores blank values.
        /// </summary>
        public void OnClickedOption1(object sender, EventArgs args) {
            Selected = Option1;
            ErrorMessage = "";
        }

        public void OnClickedOption2(object sender, EventArgs args) {
            Selected = Option2;
            ErrorMessage = "";
        }

        static void OnSelectedValueChanged(BindableObject bindable, string oldValue, string newValue)
        {
            var selectEntryView = (SelectEntryView) bindable;
            selectEntryView.UpdateElements(oldValue, newValue);
        }

        void UpdateElements(string oldValue, string newValue)
        {
            Option1Label.Text = Option1;            
            Option2Label.Text = Option2;
                        
            // Plain string equality; if both options hold the same text the first branch wins, and
            // with unset options an empty Selected equals Option1 and shows it as on.
            if(newValue == Option1){
                Option1Button.Source = Option1ImageOn;                
                Option1Label.TextColor = Brand.SelectEntryOn;
                Option2Button.Source = Option2ImageOff;                
                Option2Label.TextColor = Brand.SelectEntryOff;
            } else if(newValue == Option2){
                Option1Button.Source = Option1ImageOff;                
                Option1Label.TextColor = Brand.SelectEntryOff;
                Option2Button.Source = Option2ImageOn;                
                Option2Label.TextColor = Brand.SelectEntryOn;
            }else {
                Option1Button.Source = Option1ImageOff;
                Option1Label.TextColor = Brand.SelectEntryOff;
                Option2Button.Source = Option2ImageOff;
                Option2Label.TextColor = Brand.SelectEntryOff;
            }

            // animation begin
            if(!string.IsNullOrEmpty(newValue) && TitleLabel.TranslationY > 10){
                TitleLabel.TranslateTo(0, 2, 250, Easing.CubicInOut);
                // Frames every 16 ms over 250 ms, the same length as the move above, so the size
                // and the position finish together.
                TitleLabel.Animate("textSize", _animReduce, 16, 250);                        
            }
        }

        static void OnErrorChanged(BindableObject bindable, string oldValue, string newValue)
        {
            var theView = (SelectEntryView)bindable;
            // Empty or whitespace errors leave the title unchanged; nothing here returns it to
            // full size.
            if (!string.IsNullOrWhiteSpace(newValue))
            {
                theView.MinimizeTitle();
            }
        }

        void MinimizeTitle()
        {
            // Sets at once the end values the animation reaches, so an error shown before any
            // selection still lifts the title clear.
            TitleLabel.FontSize = _normalFontSize * 0.7;
            TitleLabel.TranslationY = 2;
        }
    }
}
