/*
 * Registers one non-consumable product with separate IDs for Google Play and the Apple App Store,
 * and starts Unity IAP in the constructor. The store later calls OnInitialized, which stores the
 * controller and extensions.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class MyIAPManager : IStoreListener {

	private IStoreController controller;
	private IExtensionProvider extensions;

	// Use this for initialization
	public MyIAPManager() {
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct ("com.bravolix.unfaithful_skies.game_purchase", ProductType.NonConsumable, new IDs () {
			{ "com.bravolix.unfaithful_skies.game_purchase", GooglePlay.Name },
			{ "com.BravoLix.UnfaithfulSkies.GamePurchase1", AppleAppStore.Name }
		});
		UnityPurchasing.Initialize (this, builder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e) {
		// Reports every purchase as complete without changing any game state here.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product i,PurchaseFailureReason p)
	{

	}

}
