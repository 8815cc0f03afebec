/*
 * A read-only plan product made of its Guid, a product id string that may be null, and the number
 * of dogs it covers.
 */
using System;
using NullGuard;

namespace AlviVel.Common.Support.Life
{
	public sealed class SubscriptionPlanProduct
	{
		public SubscriptionPlanProduct(Guid id,
								 [AllowNull] string productId,
								 int numberOfDogs)
		{
			Id = id;
			ProductId = productId;
			NumberOfDogs = numberOfDogs;
		}

		public Guid Id { get; }

		public string ProductId { get; }

		public int NumberOfDogs { get; }
	}
}
