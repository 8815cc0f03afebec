/*
 * Builds the monitor section of a dog profile in code, binding every command and both groups'
 * visibility by property name to whatever binding context the view receives. Both groups read the
 * same HasAlviVelMonitor flag, the second through InvertBooleanConverter, so a true or false value
 * shows just one group. The binding paths are plain strings, so renaming a member on the page
 * model is not caught at compile time; the binding simply stops updating.
 */
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Converters;
using AlviVel.Mobile.Resources;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views
{
    /// <summary>
    /// The monitor part of a dog profile. Its binding context is the profile page model: with a
    /// monitor it offers replace and detach, without one it offers attach and a link to get one.
    /// </summary>
    public class AttachMonitorView : ContentView
    {
        public AttachMonitorView()
        {
            // UI automation finds this view and each button by these AutomationId values, so
            // changing one changes how that element is located.
            AutomationId = "DogMonitorAttachView";

            var replaceButton = new WhiteButton
            {
                AutomationId = "DogMonitorReplaceButton",
                Text = DogsResources.EditProfileReplaceAlviVelButton
            };
            replaceButton.SetBinding(Button.CommandProperty, "ReplaceAlviVelMonitorCommand");

            var detachButton = new WhiteButton
            {
                AutomationId = "DogMonitorRemoveButton",
                Text = DogsResources.EditProfileDetachAlviVelButton
            };
            detachButton.SetBinding(Button.CommandProperty, "DetachAlviVelMonitorCommand");

            var withMonitor = new StackLayout { Children = { replaceButton, detachButton } };
            // When the profile has a monitor, this group with replace and detach is visible.
            withMonitor.SetBinding(IsVisibleProperty, "HasAlviVelMonitor");

            var attachButton = new PrimaryButton
            {
                AutomationId = "DogMonitorAttachButton",
                Text = DogsResources.EditProfileAttachAlviVelButton
            };
            attachButton.SetBinding(Button.CommandProperty, "AttachAlviVelMonitorCommand");

            var needMonitorLink = new PrimaryLink
            {
                AutomationId = "DogMonitorGetAAlviVelButton",
                Text = MonitorResources.PairPageNeedAlviVel
            };
            needMonitorLink.SetBinding(Button.CommandProperty, "NeedAlviVelMonitorCommand");

            var withoutMonitor = new StackLayout { Children = { attachButton, needMonitorLink } };
            // The converter flips the same flag, so this group shows only when there is no
            // monitor; without it both groups would appear together.
            withoutMonitor.SetBinding(IsVisibleProperty, "HasAlviVelMonitor", converter: new InvertBooleanConverter());

            // Only one child group is visible at a time, so the spacing mostly matters inside the
            // visible group's own stack.
            Content = new StackLayout
            {
                Spacing = 15,
                Children = { withMonitor, withoutMonitor }
            };
        }
    }
}
