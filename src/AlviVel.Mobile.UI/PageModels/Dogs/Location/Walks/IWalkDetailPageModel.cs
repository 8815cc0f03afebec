/*
 * Declares InitForRecordedWalk, a synchronous setup that takes a Dog and a WalkPageDto.
 */
using AlviVel.Common.Domain;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks
{
    public interface IWalkDetailPageModel
    {
        void InitForRecordedWalk(Dog dog, WalkPageDto walkPageDto);
    }
}
