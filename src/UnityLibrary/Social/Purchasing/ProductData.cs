using System.Globalization;
using System.Text;

namespace UnityLibrary.Social.Purchasing
{
    /// <summary>
    /// A store product. The price comes as store text ("1.99", "0,00 $"); Price is its number, 0 when
    /// the text holds none.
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
        /// Takes the first run of digits and separators. With both '.' and ',' the last one is the decimal
        /// point and the other groups thousands ("1,299.00", "1.299,00"); a single ',' is a decimal point, a repeated one groups thousands.
        /// </summary>
        private static float ParsePrice(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0f;

            var number = new StringBuilder();
            foreach (var c in text)
            {
                if (char.IsDigit(c) || c == '.' || c == ',')
                    number.Append(c);
                else if (number.Length > 0)
                    break;
            }

            var digits = number.ToString();
            var lastDot = digits.LastIndexOf('.');
            var lastComma = digits.LastIndexOf(',');
            if (lastDot >= 0 && lastComma >= 0)
            {
                var thousands = lastDot > lastComma ? "," : ".";
                digits = digits.Replace(thousands, string.Empty);
            }
            else if (lastDot != digits.IndexOf('.') || lastComma != digits.IndexOf(','))
            {
                // One kind of separator, repeated: it groups thousands ("1,000,000").
                digits = digits.Replace(".", string.Empty).Replace(",", string.Empty);
            }

            digits = digits.Replace(',', '.');

            float price;
            if (float.TryParse(digits, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out price))
                return price;

            return 0f;
        }
    }
}
