using System.Windows.Input;

namespace AlviVel.Xamvvm.Core
{
    public interface IBaseCommand : ICommand
    {
        /// <summary>
        /// Raises CanExecuteChanged so bound controls ask CanExecute again.
        /// </summary>
        void RaiseCanExecuteChanged();
    }
}
