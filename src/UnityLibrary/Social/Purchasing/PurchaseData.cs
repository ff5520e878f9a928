namespace UnityLibrary.Social.Purchasing
{
    /// <summary>
    /// A completed purchase. The short form has no transaction id or receipt and a quantity of 1.
    /// </summary>
    public sealed class PurchaseData : IPurchaseData
    {
        public PurchaseData(string productId)
            : this(productId, string.Empty, string.Empty, 1)
        {
        }

        public PurchaseData(string productId, string transactionId, string transactionReceipt, int quantity)
        {
            this.ProductId = productId;
            this.TransactionId = transactionId;
            this.TransactionReceipt = transactionReceipt;
            this.Quantity = quantity;
        }

        public string ProductId { get; private set; }
        public string TransactionId { get; private set; }
        public string TransactionReceipt { get; private set; }
        public int Quantity { get; private set; }
    }
}
