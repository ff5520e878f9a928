/*
 * Fills the PurchasingPlatform role where in-app purchases are not available. Init does nothing.
 * Every product request or purchase logs a warning naming Application.platform and answers right
 * away through GetProductsFailed or PurchaseFailed with an "Invalid platform!" error.
 * PurchaseSuccessful, PurchaseCancelled and ProductsGot are declared but are never raised here.
 */
namespace UnityLibrary.Social.Purchasing
{
    using UnityLibrary.Additions;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

public sealed class InvalidPurchasingPlatform : PurchasingPlatform
    {
        public override event Action<IPurchaseData> PurchaseSuccessful;
        public override event Action<SocialErrorResult> PurchaseFailed;
        public override event Action<SocialErrorResult> PurchaseCancelled;
        public override event Action<IEnumerable<IProductData>> ProductsGot;
        public override event Action<SocialErrorResult> GetProductsFailed;

        public override void Init()
        {
        }

        /// <summary>
        /// The requested ids are ignored, and every request fails.
        /// </summary>
        protected override void GetProducts(IEnumerable<string> ids)
        {
            Debug.LogWarning(string.Format("InvalidPurchasingPlatform: purchases didn't work on '{0}' platform!", Application.platform));
            EventSender.SendEvent(GetProductsFailed, new SocialErrorResult("Invalid platform!"));
        }

        /// <summary>
        /// No purchase is attempted for any id, and only the failure event is raised.
        /// </summary>
        protected override void Buy(string id)
        {
            Debug.LogWarning(string.Format("InvalidPurchasingPlatform: purchases didn't work on '{0}' platform!", Application.platform));
            EventSender.SendEvent(PurchaseFailed, new SocialErrorResult("Invalid platform!"));
        }
    }
}
