// Stand-in for Behaviors.Forms (assembly Behaviors): the actions a behavior runs, in order.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Behaviors
{
    public class ActionCollection : ObservableCollection<BindableObject>
    {
    }
}
