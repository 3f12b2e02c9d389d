/*
 * Sets up Unity IAP with one non-consumable product and keeps the controller and extension
 * provider once initialization succeeds. Purchases are acknowledged right away, and neither
 * failure callback does anything.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class CyletiaStore : IStoreListener
{

	private IStoreController controller;
	private IExtensionProvider extensions;


	
	public CyletiaStore() 
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("zen_no_ads_id", ProductType.NonConsumable);
		// Initialization is asynchronous, so controller stays null until OnInitialized runs.
		UnityPurchasing.Initialize(this, builder);
	}


	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
	}
	

	public void OnInitializeFailed(InitializationFailureReason error)
	{
	}
	

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		// Complete tells Unity IAP the purchase is finished, so it is not kept pending or
		// redelivered.
		return PurchaseProcessingResult.Complete;
	}
	

	public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
	{
	
	}
}
