/*
 * Wraps list rows in bindable view models whose Selected flag lives in the base page model's field
 * storage; the generic form also carries the row's Model, given at construction.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels {
    public class ListViewSelectableItemViewModel : BasePageModel {
        public virtual bool Selected {
            get => GetField<bool>();
            set => SetField(value);
        }
    }
    public class ListViewSelectableItemViewModel<T> : ListViewSelectableItemViewModel {
        public T Model {
            get => GetField<T>();
            set => SetField(value);
        }

        public ListViewSelectableItemViewModel(T model) {
            Model = model;
        }
    }
}
