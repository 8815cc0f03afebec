/*
 * Declares two async page actions, OpenQuotePage and Reload, each returning a Task.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public interface IInsuranceStatusPageModel
    {
        Task OpenQuotePage();
        Task Reload();
    }
}
