namespace UnityLibrary.Social.Facebook
{
    /// <summary>
    /// Arguments of a canvas payment, passed as they are to FB.Canvas.Pay.
    /// </summary>
    public sealed class FacebookPaymentData
    {
        public string Product { get; set; }
        public string Action { get; set; }
        public int Quantity { get; set; }
        public int? QuantityMin { get; set; }
        public int? QuantityMax { get; set; }
        public string RequestId { get; set; }
        public string PricepointId { get; set; }
        public string TestCurrency { get; set; }
    }
}
