/*
 * Insurance advertisement initialised with a dog and the NoPolicy status DTO.
 */
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab
{
    public interface IAdvertisementViewModel
    {
        void Init(Dog dog, NoPolicy noPolicyDto);
    }
}
