// Stand-in for Unity IAP's store controller: every product is on offer, every purchase fails as unavailable.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    internal class StoreController : IStoreController
    {
        private readonly IStoreListener _listener;

        public StoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            _listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d)));
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            EngineHost.Post(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity IAP, which finishes the pending transaction with
        /// the store.
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
        }
    }

    internal class StoreExtensions : IExtensionProvider, IAppleExtensions
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            EngineHost.Post(() => callback(false));
        }
    }
}
