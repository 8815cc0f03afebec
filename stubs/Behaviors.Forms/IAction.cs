// Stand-in for Behaviors.Forms (assembly Behaviors): an action a behavior runs.
using System.Threading.Tasks;

namespace Behaviors
{
    public interface IAction
    {
        /// <summary>
        /// Runs the action; the result tells whether it did what it was set to do.
        /// </summary>
        Task<bool> Execute(object sender, object parameter);
    }
}
