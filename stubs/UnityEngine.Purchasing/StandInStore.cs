// Stand-in for the app store behind Unity IAP: initialises at once and answers every purchase
// unpaid (OnPurchaseFailed), since no billing service exists here.
using System;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener, builder);
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>
	/// Controller, extension provider and Apple extensions of the stand-in store.
	/// </summary>
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		/// <summary>
		/// Off by default: purchases fail. Only a test's own code sets it, to have purchases approved.
		/// </summary>
		public static bool ApprovePurchases = false;

		private readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		internal StandInStore(IStoreListener listener, ConfigurationBuilder builder)
		{
			this.listener = listener;
			products = new ProductCollection(builder.products);
		}

		public void InitiatePurchase(Product product)
		{
			if (ApprovePurchases)
			{
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
			else
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
			}
		}

		public T GetExtension<T>() { return (T)(object)this; }

		// Nothing was ever bought, so the restore succeeds and restores nothing.
		public void RestoreTransactions(Action<bool> callback) { callback(true); }
	}
}
