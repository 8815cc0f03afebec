/*
 * Slides between a text panel and an image panel inside this Grid by translating both
 * horizontally. The show handler moves the image panel in from the right while the text panel
 * slides out left. The back handler reverses both moves, then hides the image panel. Both handlers
 * share the duration, offscreen distance and easing fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Controls;
using LottieXamarin;
using System.ComponentModel.Design;
using Xamarin.Forms.Internals;
using AlviVel.Mobile.UI.Theme;

namespace AlviVel.Mobile.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BodyConditionDescriptionView : Grid
    {
        /// <summary>
        /// Duration of each slide in milliseconds, passed as the length argument to TranslateTo.
        /// </summary>
        private uint _animationSpeedms = 250;
        /// <summary>
        /// Horizontal offset that puts a panel offscreen: the image panel rests at +700 and the
        /// text panel leaves to -700.
        /// </summary>
        private double _offscreenXPos = 700;
        private Easing _easeEnter;
        private Easing _easeExit;


        public BodyConditionDescriptionView()
        {
            InitializeComponent();
        }

        private void ShowImageContent_Tapped(object sender, EventArgs e)
        {
            // The image panel is placed at the right edge first so that it always enters from the
            // right, wherever an earlier animation left it.
            BodyConditionImageContentWrapper.TranslationX = _offscreenXPos;
            BodyConditionImageContentWrapper.IsVisible = true;

            // Animate content in and text content away
            BodyConditionImageContentWrapper.TranslateTo(0, 0, _animationSpeedms, _easeEnter);
            // Neither animation is awaited, so both slides start together and the handler returns
            // at once.
            BodyConditionTextContentWrapper.TranslateTo(-_offscreenXPos, 0, _animationSpeedms, _easeExit);
        }

        private async void BackToTextContent_Tapped(object sender, EventArgs e)
        {
            List<Task> animationTasks = new List<Task>();

            animationTasks.Add(BodyConditionImageContentWrapper.TranslateTo(_offscreenXPos, 0, _animationSpeedms, _easeExit));
            animationTasks.Add(BodyConditionTextContentWrapper.TranslateTo(0, 0, _animationSpeedms, _easeEnter));
            
            // The handler waits for both slides to finish, because hiding the image panel earlier
            // would cut off its exit animation.
            await Task.WhenAll(animationTasks.ToArray());

            BodyConditionImageContentWrapper.IsVisible = false;
        }
    }
}
