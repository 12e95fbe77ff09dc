// Stand-in for Unity IAP (UnityEngine.Purchasing.UnityPurchasing): no billing service here, so nothing is ever paid.
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.Products);
            EngineHost.Post(() => listener.OnInitialized(controller, new StoreExtensions()));
        }
    }
}
