/*
 * Contract for buying a policy for a user's dog; the result pairs the outcome with the dog's id.
 */
using System;
using System.Threading.Tasks;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;

namespace AlviVel.InsuranceService.DataTransfer.Interfaces
{
    public interface IPolicySaleService
    {
        Task<DogPolicySaleResponse>
            PurchasePolicy(Guid userId, Guid dogId, PolicyPurchaseRequest purchaseRequest);
    }
}
