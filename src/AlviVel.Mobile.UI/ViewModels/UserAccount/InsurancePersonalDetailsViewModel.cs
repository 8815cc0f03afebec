/*
 * Extends the shared personal-details form with insurance rules: a stricter mobile number check,
 * and a readiness flag that is copied up to a contact-details parent. Init stores the parent, runs
 * the base initialisation with the user, and then recomputes validity. CheckIfPageValid combines
 * the phone, country, postcode, address and name checks into UserCanProceed and writes the same
 * value to the parent.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Connections.API.Address;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Support;

namespace AlviVel.Mobile.UI.ViewModels.UserAccount
{
    public class InsurancePersonalDetailsViewModel :
        PersonalDetailsViewModel,
        IInsurancePersonalDetailsViewModel
    {
        private readonly IInsurancePhoneNumberValidator _insurancePhoneNumberValidator;
        private ContactDetailsViewModel _parent;

        public InsurancePersonalDetailsViewModel(
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IAlviVelApiService service,
            IModalService modalService,
            ICultureAccessor cultureAccessor,
            IApplicationState applicationState,
            IAddressClientApi addressClientApi,
            IPostcodeFormatter postcodeFormatter,
            IInsurancePhoneNumberValidator insurancePhoneNumberValidator)
            : base(
                breedFacade,
                database,
                service,
                modalService,
                cultureAccessor,
                applicationState,
                addressClientApi,
                postcodeFormatter)
        {
            _insurancePhoneNumberValidator = insurancePhoneNumberValidator;
            MobileNumberEntryText = OnboardingResources.AboutMePageMobileNumber;
            PostcodeEntryText = CommonResources.AddressBoxPostalCode;
        }

        public async Task Init(
            User user,
            ContactDetailsViewModel maybeParent)
        {
            // Assigned before base.Init so the parent is already in place if base initialisation
            // leads to CheckIfPageValid, which writes to it.
            _parent = maybeParent;
            await base.Init(user);
            // Recomputes validity after loading, so UserCanProceed and the parent reflect the
            // user's loaded details.
            CheckIfPageValid();
        }

        protected override void CheckIfPageValid()
        {
            // All five conditions must hold, and && stops at the first false one.
            UserCanProceed = IsValidPhoneNumber() &&
                             HasSelectedGbCountry &&
                             PostcodeVerified &&
                             HasAddress &&
                             NamesValid;

            _parent.IsValid = UserCanProceed;
        }

        protected override bool IsValidPhoneNumber()
        {
            // A null or empty number fails before the validator is consulted. The error text is
            // cleared when the number is valid, so correcting it removes the message.
            var valid = !string.IsNullOrEmpty(MobileNumber) && _insurancePhoneNumberValidator.IsValid(MobileNumber);

            MobileNumberError =
                valid
                    ? null
                    : ValidatorResources.UserMobileNumberInvalidError;
            return valid;
        }
    }
}
