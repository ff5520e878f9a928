/*
 * Declares in-app purchasing. A platform fetches product data for a set of ids and buys a product
 * by id, and it reports every outcome through events instead of callbacks. Product data carries a
 * title, a description, a float price with a currency code, and raw price data. Purchase data
 * carries the transaction id, the receipt and the quantity.
 */
using System;
using System.Collections.Generic;

namespace UnityLibrary.Social.Purchasing
{
    public interface IProductData
    {
        string ProductId { get; }
        string Title { get; }
        string Description { get; }
        float Price { get; }
        string CurrencyCode { get; }
        string PriceData { get; }
    }

    public interface IPurchaseData
    {
        string ProductId { get; }
        string TransactionId { get; }
        string TransactionReceipt { get; }
        int Quantity { get; }
    }

    public interface IPurchasingPlatform
    {
        event Action<IPurchaseData> PurchaseSuccessful;
        event Action<SocialErrorResult> PurchaseFailed;
        event Action<SocialErrorResult> PurchaseCancelled;

        event Action<IEnumerable<IProductData>> ProductsGot;

        event Action<SocialErrorResult> GetProductsFailed;

        void GetProducts(IEnumerable<string> ids);

        void Buy(string id);
    }
}
