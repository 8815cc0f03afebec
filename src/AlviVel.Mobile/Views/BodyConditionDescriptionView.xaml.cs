/*
 * Switches between a text panel and an image panel by sliding both sideways. Showing images slides
 * the image panel in from the right while the text panel leaves to the left. Going back reverses
 * both slides and hides the image panel only after both finish.
 */
using AlviVel.Mobile.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BodyConditionDescriptionView : Grid
    {
        
        private Easing _easeEnter;
        private Easing _easeExit;

        private uint _animationSpeedms = 250;
        /// <summary>
        /// Used both as the image panel's right-hand start position and as the text panel's
        /// leftward exit distance.
        /// </summary>
        private double _offscreenXPos = 700;

		public BodyConditionDescriptionView()
		{
			InitializeComponent();
        }

        private void ShowImageContent_Tapped(object sender, EventArgs e)
        {
            // Moved off to the right before it is made visible, so it never shows at its final
            // position.
            BodyConditionImageContentWrapper.TranslationX = _offscreenXPos;
            BodyConditionImageContentWrapper.IsVisible = true;

            BodyConditionImageContentWrapper.TranslateTo(0, 0, _animationSpeedms, _easeEnter);

            BodyConditionTextContentWrapper.TranslateTo(-_offscreenXPos, 0, _animationSpeedms, _easeExit);
        }

        private async void BackToTextContent_Tapped(object sender, EventArgs e)
        {
            var tasks = new List<Task>
            {
               BodyConditionImageContentWrapper.TranslateTo( _offscreenXPos, 0,_animationSpeedms, _easeExit),

               BodyConditionTextContentWrapper.TranslateTo(0, 0,_animationSpeedms, _easeEnter)
            };
 
            await Task.WhenAll(tasks.ToArray());

            // Runs only after both slides finish, so the image panel's exit slide stays visible.
            BodyConditionImageContentWrapper.IsVisible = false;

        }
    }
}
