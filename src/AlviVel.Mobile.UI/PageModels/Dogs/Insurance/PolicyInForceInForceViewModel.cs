/*
 * Fills a page model for a dog whose insurance policy is active. Init takes the dog and the
 * active-policy status and sets the title, the policy reference heading, the policy number and the
 * shield icon. The interface exposes only Init, so all four string properties are set by that one
 * call. The heading and the icon are chosen by the same Premium check, which keeps them in
 * agreement.
 */
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;
using static AlviVel.Common.Logging.LogEntry;
using InForce = AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy.Detailed.ActivePolicy;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public interface IPolicyInForceViewModel
    {
        void Init(Dog dog, InForce policyStatus);
    }

    /// <summary>
    /// Shows an in-force policy; any product type other than Premium is shown with the Standard
    /// label and icon.
    /// </summary>
    public class PolicyInForceInForceViewModel : AlviVelPageModel, IPolicyInForceViewModel
    {
        public void Init(Dog dog, InForce policyStatus)
        {
            // The dog's name fills the heading's placeholder; a null dog throws here before any
            // property has been set.
            Title = string.Format(InsuranceResources.CoveredHeading, dog.Name);

            // For example, a Premium policy passes ProductType.Premium.Value into the format,
            // while every other product type passes ProductType.Standard.Value.
            PolicyReferenceHeader =
                policyStatus.ProductType == ProductType.Premium
                    ? string.Format(InsuranceResources.PolicyReferenceHeading, ProductType.Premium.Value)
                    : string.Format(InsuranceResources.PolicyReferenceHeading, ProductType.Standard.Value);
            PolicyReference = policyStatus.PolicyNumber;
            PolicyIcon =
                policyStatus.ProductType == ProductType.Premium
                    ? "Insurance/care_shield.png"
                    : "Insurance/share_shield.png";
        }

        /// <summary>
        /// Each property is stored through the base class's GetField and SetField rather than in a
        /// backing field of its own.
        /// </summary>
        public string Title
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PolicyIcon
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PolicyReferenceHeader
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PolicyReference
        {
            get => GetField<string>();
            set => SetField(value);
        }
    }
}
