/*
 * Wraps a value with an IsSelected flag for list binding; the setter raises a change notification
 * on every assignment, even when the value is unchanged.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class ProfileListOption<T> : BaseViewModel
    {
        public T Value { get; }
        
        private bool _isSelected = false;

        public ProfileListOption(T value)
        {
            Value = value;
        }
        
        public bool IsSelected
        {
            get => _isSelected;
            set
            {   
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
