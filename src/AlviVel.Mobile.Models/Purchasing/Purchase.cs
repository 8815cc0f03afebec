/*
 * Immutable record of a completed store purchase: order, product, receipt token and UTC
 * transaction time.
 */
using System;

namespace AlviVel.Mobile.Models.Purchasing
{
    public class Purchase
    {
        public Purchase(string orderId, string productId, string receiptToken, DateTime transactionDateUtc)
        {
            OrderId = orderId;
            ProductId = productId;
            ReceiptToken = receiptToken;
            TransactionDateUtc = transactionDateUtc;
        }

        public string OrderId { get; }

        public string ProductId { get; }

        public string ReceiptToken { get; }

        public DateTime TransactionDateUtc { get; }

        public override string ToString()
        {
            // ReceiptToken is left out of the text, and the date is formatted with the current
            // culture's default DateTime format.
            return $"OrderID: {OrderId} ProductId: {ProductId} TransactionDate: {TransactionDateUtc}";
        }
    }
}
