/*
 * After a user or dog edit, forwards the changed details to the insurer. A warning modal is shown
 * only when the insurer call succeeds and its data is true. Both methods do nothing when the
 * application state has no user id.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Pages;

namespace AlviVel.Mobile.UI.Services.Insurance
{
    public class PostEditDetailsWarningService : IPostEditDetailsWarningService
    {
        private readonly IModalService _modalService;
        private readonly IApplicationState _applicationState;
        private readonly IInsuranceClientApi _insuranceClientApi;

        public PostEditDetailsWarningService(
            IModalService modalService, 
            IApplicationState applicationState, 
            IInsuranceClientApi insuranceClientApi)
        {
            _modalService = modalService;
            _applicationState = applicationState;
            _insuranceClientApi = insuranceClientApi;
        }


        public async Task PushPostEditUserWarningModal()
        {
            if (!_applicationState.HasUserId) return;

            var contactInsurerResult = await _insuranceClientApi.ForwardUserDetailsToInsurer(_applicationState.UserId);

            // A failed call or a false result shows no modal, and no error is raised from here.
            if (contactInsurerResult.Succeeded && contactInsurerResult.Data.Value)
            {
                await _modalService.Push<PostEditWarningPageModel>(null, true);
            }
        }

        public async Task PushPostEditDogWarningModal(Guid dogId)
        {
            if (!_applicationState.HasUserId) return;

            // Same flow as the user case, with the dog id passed to the insurer call as well.
            var contactInsurerResult = await _insuranceClientApi.ForwardDogDetailsToInsurer(_applicationState.UserId, dogId);

            if (contactInsurerResult.Succeeded && contactInsurerResult.Data.Value)
            {
                await _modalService.Push<PostEditWarningPageModel>(null, true);
            }
        }
    }
}
