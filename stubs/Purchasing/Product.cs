// Stand-in for Unity IAP's products (UnityEngine.Purchasing.Product and kin): prices from the PlayFab title's catalog (RM, in cents), no receipts.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PlayFab.Internal;

namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            CatalogEntry item = Title.Config.Catalogs.Values.SelectMany(c => c).FirstOrDefault(i => i.ItemId == definition.id);
            // Unlike Unity IAP, which asks the store, every price here is shown in US dollars: an
            // RM of 199 gives 1.99 and "$1.99", and an unknown item gives 0.
            decimal price = (item?.Prices.GetValueOrDefault("RM") ?? 0) / 100m;
            metadata = new ProductMetadata(price, "USD", price.ToString("C", CultureInfo.GetCultureInfo("en-US")));
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public bool availableToPurchase
        {
            get { return true; }
        }

        public string receipt
        {
            get { return null; }
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }

        public string storeSpecificId
        {
            get { return id; }
        }

        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal price, string currencyCode, string priceString)
        {
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
            localizedPriceString = priceString;
        }

        public decimal localizedPrice { get; }

        public string isoCurrencyCode { get; }

        public string localizedPriceString { get; }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> _products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            _products = products.ToDictionary(p => p.definition.id);
        }

        public Product WithID(string id)
        {
            Product product;
            return id != null && _products.TryGetValue(id, out product) ? product : null;
        }
    }
}
