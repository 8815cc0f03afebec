using System;
using System.Collections.Generic;
using AlviVel.Common.Shared.Platform;

namespace AlviVel.Common.Support.Life
{
    /// <summary>
    /// Represents a data transfer object for passing around verification data for a given Life purchase.
    /// </summary>
    public class PurchaseVerificationDto
    {
        /// <summary>
        /// These fields start as null, and each getter throws until its value is set, so every
        /// string property must be assigned before it is read.
        /// </summary>
        private string _transactionId;
        private string _purchaseToken;
        private string _productId;
        private string _oldProductId;

        /// <summary>
        /// Platform specific transaction id.
        /// </summary>
        public string TransactionId
        {
            get => _transactionId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Support.Life.PurchaseVerificationDto::TransactionId()' is null.");
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.Support.Life.PurchaseVerificationDto::TransactionId()' to null.");
                }

                _transactionId = value;
            }
        }

        /// <summary>
        /// Platform purchase token.
        /// </summary>
        public string PurchaseToken
        {
            get => _purchaseToken ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Support.Life.PurchaseVerificationDto::PurchaseToken()' is null.");
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.Support.Life.PurchaseVerificationDto::PurchaseToken()' to null.");
                }

                _purchaseToken = value;
            }
        }

        /// <summary>
        /// The id of the product purchased.
        /// </summary>
        public string ProductId
        {
            get => _productId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Support.Life.PurchaseVerificationDto::ProductId()' is null.");
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.Support.Life.PurchaseVerificationDto::ProductId()' to null.");
                }

                _productId = value;
            }
        }

        /// <summary>
        /// The id of the product being upgraded or renewed.
        /// </summary>
        public string OldProductId
        {
            get => _oldProductId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Support.Life.PurchaseVerificationDto::OldProductId()' is null.");
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.Support.Life.PurchaseVerificationDto::OldProductId()' to null.");
                }

                _oldProductId = value;
            }
        }
        
        /// <summary>
        /// The platform on which the purchase was originated.
        /// </summary>
        public ApplicationPlatform Platform { get; set; }
        
        /// <summary>
        /// The unique identifier of the user who performed the purchase.
        /// </summary>
        public Guid PayerIdentifier { get; set; }
        
        /// <summary>
        /// Any purchased dogs to be added to this subscription.
        /// </summary>
        public List<Guid> DogIds { get; set; }
    }
}
