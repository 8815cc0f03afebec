/*
 * SHOWS A 26 BY 26 CLOSE ICON IN A GRID AND PASSES TAPS ON IT TO A BOUND COMMAND. CHANGING
 * DISPLAYMODE REBUILDS THE ICON THROUGH SETAPPROPRIATEIMAGESOURCE. THE TAP RECOGNIZER LOOKS UP
 * TAPCOMMAND ONLY WHEN A TAP HAPPENS.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using AlviVel.Xamvvm.Forms.Extensions;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    public class RightActionCloseView : Grid
    {
        /// <summary>
        /// DEFAULTS TO WHITE. THE CHANGE CALLBACK ONLY RUNS WHEN A DIFFERENT VALUE IS SET, SO THE
        /// CONSTRUCTOR MUST BUILD THE FIRST ICON ITSELF.
        /// </summary>
        public static readonly BindableProperty DisplayModeProperty =
            BindableProperty.Create("DisplayMode", typeof(RightActionCloseColour), typeof(RightActionCloseView),
                RightActionCloseColour.White,
                BindingMode.OneWay, propertyChanged: ((bindable, oldValue, newValue) =>
                {
                    var view = (RightActionCloseView) bindable;
                    view.SetAppropriateImageSource();
                }));
        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create("TapCommand", typeof(ICommand), typeof(RightActionCloseView),
                null, BindingMode.OneWay);

        public RightActionCloseView()
        {
            // ADD ICON IMAGE BASED ON THE CURRENT MODE
            this.SetAppropriateImageSource();
            
            // ADD THE TAP RECOGNIZER
            GestureRecognizers.Add(new TapGestureRecognizer()
            {
                // PERFORM THE COMMAND IF THERE IS ONE
                Command = new BaseCommand((commandArgs) =>
                {
                    // TAPCOMMAND IS READ ON EACH TAP, SO A COMMAND BOUND AFTER CONSTRUCTION STILL
                    // WORKS. WITH NO COMMAND, OR ONE THAT CANNOT EXECUTE, THE TAP DOES NOTHING.
                    if (TapCommand?.CanExecute(commandArgs) == true)
                        TapCommand.Execute(commandArgs);
                })
            });
        }

        /// <summary>
        /// ONLY ORANGE PICKS THE ORANGE ICON. WHITE AND ANY OTHER VALUE FALL BACK TO THE MODAL
        /// CROSS.
        /// </summary>
        void SetAppropriateImageSource()
        {
            // CREATE IMAGE
            var image = new Image()
            {
                Source = DisplayMode == RightActionCloseColour.Orange ? "Navigation/orangeClose.png" : "Modal/modal_cross.png",
                WidthRequest = 26,
                HeightRequest = 26,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // CLEAR CHILDREN AND ADD IMAGE
            Children.Clear();
            // CLEARING FIRST KEEPS EXACTLY ONE IMAGE IN THE GRID. IT ALSO REMOVES ANY OTHER CHILD
            // ADDED TO THIS VIEW.
            Children.Add(image);
        }

        public RightActionCloseColour DisplayMode 
        { 
            get { return (RightActionCloseColour)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }
        public ICommand TapCommand 
        { 
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }
    }
}
