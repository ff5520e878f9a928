using System;
using System.Collections.Generic;

namespace UnityLibrary.Social.Purchasing
{
    /// <summary>
    /// Base of the store platforms. GetProducts and Buy are reached through IPurchasingPlatform; their
    /// results arrive through the events.
    /// </summary>
    public abstract class PurchasingPlatform : IPurchasingPlatform
    {
        public abstract event Action<IPurchaseData> PurchaseSuccessful;
        public abstract event Action<SocialErrorResult> PurchaseFailed;
        public abstract event Action<SocialErrorResult> PurchaseCancelled;
        public abstract event Action<IEnumerable<IProductData>> ProductsGot;
        public abstract event Action<SocialErrorResult> GetProductsFailed;

        public abstract void Init();

        protected abstract void GetProducts(IEnumerable<string> ids);

        protected abstract void Buy(string id);

        void IPurchasingPlatform.GetProducts(IEnumerable<string> ids)
        {
            this.GetProducts(ids);
        }

        void IPurchasingPlatform.Buy(string id)
        {
            this.Buy(id);
        }
    }
}
