/*
 * Declares ShowNextPage, which takes the IInsuranceComponentService to act on.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Insurance
{
    public interface IShowNextInsurancePage
    {
        Task ShowNextPage(IInsuranceComponentService insuranceComponentService);
    }
}
