/*
 * Holds the text, command and enabled state of one button on the subscription restore screen.
 * Instances come only from the two factory methods, which choose the label and start enabled.
 * Opacity has no field of its own and is derived from IsDisabled.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.Subscription.Restore
{
    public class RestoreButtonViewModel : BasePageModel
    {
        internal static RestoreButtonViewModel AsRestoreButton(ICommand commandToExecuteOnClick) => new RestoreButtonViewModel(AlviVelLifeResources.RestoreSubscriptionPageRestoreButton, commandToExecuteOnClick, false);
        internal static RestoreButtonViewModel AsOkButton(ICommand commandToExecuteOnClick) => new RestoreButtonViewModel(CommonResources.DialogOk, commandToExecuteOnClick, false);

        private RestoreButtonViewModel(string buttonText, ICommand buttonCommand, bool isDisabled)
        {
            ButtonText = buttonText;
            ButtonCommand = buttonCommand;
            IsDisabled = isDisabled;
        }
        
        public string ButtonText { get; set; }
        public ICommand ButtonCommand { get; set; }

        /// <summary>
        /// A disabled button is drawn at 0.6 opacity; an enabled one is fully opaque.
        /// </summary>
        public double Opacity => IsDisabled ? 0.6d : 1d;

        public bool IsDisabled
        {
            get => GetField<bool>();
            set
            {
                SetField(value);
                // Without this, views bound to Opacity would not refresh when the disabled state
                // changes.
                OnPropertyChanged(nameof(Opacity));
            }
        }
    }
}
