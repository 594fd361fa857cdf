// Stand-in for Unity IAP (UnityEngine.Purchasing): the catalogue, product and listener types that
// src/Purchaser.cs and src/MyIAPManager.cs use. The store itself is in StandInStore.cs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	/// <summary>
	/// Only Complete exists in this stub; Unity IAP also has Pending, for a purchase that is
	/// finished later.
	/// </summary>
	public enum PurchaseProcessingResult { Complete }
	/// <summary>
	/// Empty in this stub, unlike Unity IAP, which names reasons such as PurchasingUnavailable.
	/// </summary>
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PurchasingUnavailable }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	/// <summary>Store-specific ids of a product, filled by a collection initialiser { id, store }.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();
		public void Add(string id, string store) { idByStore[store] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return idByStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

		// No store is chosen here, so the store-specific id is the general one.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product(new ProductDefinition(id, id)));
			return this;
		}
	}

	public class ProductDefinition
	{
		public readonly string id;
		public readonly string storeSpecificId;

		public ProductDefinition(string id, string storeSpecificId)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}
	}

	public class Product
	{
		public readonly ProductDefinition definition;
		/// <summary>
		/// Always true in this stub, unlike Unity IAP, where it depends on whether the store
		/// returned the product.
		/// </summary>
		public readonly bool availableToPurchase = true;

		public Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		private readonly List<Product> all;

		internal ProductCollection(List<Product> all) { this.all = all; }

		/// <summary>The product added under this id, or null for an id never added.</summary>
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public readonly Product purchasedProduct;

		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(System.Action<bool> callback);
	}
}
