/*
 * Declares two async warning modals, one after user edits and one after edits to a dog identified
 * by id.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Insurance
{
    public interface IPostEditDetailsWarningService
    {
        Task PushPostEditUserWarningModal();
        Task PushPostEditDogWarningModal(Guid dogId);
    }
}
