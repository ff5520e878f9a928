using System.Globalization;
using System.Linq;

namespace UnityLibrary.Social.Purchasing
{
    /// <summary>
    /// A store product. The price comes as store text ("1.99", "0,00 $"); Price is its number, 0 when
    /// the text holds none (the stores here give "0,00 $" or nothing).
    /// </summary>
    public sealed class ProductData : IProductData
    {
        public ProductData(string productId, string title, string description, string price, string currencyCode, string priceData)
        {
            this.ProductId = productId;
            this.Title = title;
            this.Description = description;
            this.Price = ParsePrice(price);
            this.CurrencyCode = currencyCode;
            this.PriceData = priceData;
        }

        public ProductData(string productId, string price)
            : this(productId, string.Empty, string.Empty, price, string.Empty, price)
        {
        }

        public string ProductId { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public float Price { get; private set; }
        public string CurrencyCode { get; private set; }
        public string PriceData { get; private set; }

        /// <summary>
        /// Reads the first number in the text, with '.' or ',' as its decimal point.
        /// </summary>
        private static float ParsePrice(string text)
        {
            var number = text.SkipWhile(c => !char.IsDigit(c)).TakeWhile(c => char.IsDigit(c) || c == '.' || c == ',');

            float price;
            float.TryParse(new string(number.ToArray()).Replace(',', '.'), NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture, out price);
            return price;
        }
    }
}
