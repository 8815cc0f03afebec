/*
 * Base for summary panels, each of which can show a loading state, load its data for a dog, and
 * expose a UI automation identifier.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.Summary
{
    public abstract class SummaryPanelViewModel : BasePageModel
    {
        public abstract void SetLoading();
        public abstract Task InitialiseData(Dog dog, bool forceRefresh, CancellationTokenSource dogChangedCancellationTokenSource);
        public abstract string AutomationId { get; }
    }
}
