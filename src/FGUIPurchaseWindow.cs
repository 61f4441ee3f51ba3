/*
 * In-app purchase window. Show fills in the name and description, an optional image loaded from
 * Resources and the price on the buy button. Accept reports 1 to the callback and subscribes to
 * the Android purchase event. It then starts the purchase and shows the loading panel. The
 * purchase handler removes itself, reports the outcome and, three seconds later, hides both the
 * loading panel and this window.
 */
using UnityEngine;
using UnityEngine.UI;

public class FGUIPurchaseWindow : FUGUIBasePanel {
	public Text acceptButtonText;
	public GameObject cancelButton;
	public Text mainLabel;

	public Text descriptionLabel;


	System.Action<int> wCallback;

	public GameObject inAppImageArea;
	public RawImage inAppImageDisplay;

	GameController.InAppInfo actualInApp;

	public FGUILoadingPanel purchasingGUI;

	public void Show(GameController.InAppInfo inApp, System.Action<int> callback = null)
	{
		mainLabel.text = inApp.name;
		descriptionLabel.text = inApp.description;
		wCallback = callback;
		actualInApp = inApp;
		if(!string.IsNullOrEmpty(inApp.imageResource))
		{
			inAppImageDisplay.texture = (Texture)Resources.Load (inApp.imageResource);
			if(inAppImageDisplay.texture!=null)
			{
				inAppImageArea.SetActive(true);
			}
		}
		else{
			inAppImageArea.SetActive(false);
		}
		// The price text comes straight from InAppInfo.actualPrice.
		acceptButtonText.text = "BUY " + inApp.actualPrice;
		ShowPanel ();
	}

	public override void HidePanel ()
	{
		base.HidePanel ();
		// The texture came from Resources.Load, so it is released with UnloadAsset after being
		// cleared from the display.
		if (inAppImageDisplay.texture != null) {
			Texture t = inAppImageDisplay.texture;
			inAppImageDisplay.texture = null;
			if(t!=null)
			{
				Resources.UnloadAsset(t);
			}
		}

	}

	public void Accept()
	{
		if(wCallback!=null)
			wCallback.Invoke (1);

		Debug.Log ("Purchasing: " + actualInApp.purchaseId);
		// Subscribed before Purchase so the result event cannot arrive unobserved.
		AndroidInAppPurchaseManager.ActionProductPurchased += Gplay_HandleProductPurchased;
		AndroidInAppPurchaseManager.Client.Purchase(actualInApp.purchaseId);

		purchasingGUI.ShowPanel ();
		purchasingGUI.UpdateLoadingText ("Processing Purchase...");
	}

	void Gplay_HandleProductPurchased (BillingResult res)
	{
		AndroidInAppPurchaseManager.ActionProductPurchased -= Gplay_HandleProductPurchased;
		// Success is judged by the inventory holding the SKU, not by the result flag. A result
		// that is neither owned nor a failure leaves the text unchanged.
		if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(res.Purchase.SKU))
		{
			purchasingGUI.UpdateLoadingText ("Purchase succesfull !");
		}
		else{
			if(res.IsFailure)
			{
				purchasingGUI.UpdateLoadingText("Purchase failed: error:" + res.Message);
				Debug.LogError("Purchase failed: error:" + res.Message + " code: " + res.Response);
			}
		}

		// Invoke finds HideLoadingPanel by name, so renaming that method silently stops the
		// delayed hide.
		Invoke ("HideLoadingPanel", 3f);
	}

	void HandleOnTransactionComplete (IOSStoreKitResult obj)
	{
		if(obj.IsSucceeded)
		{
			purchasingGUI.UpdateLoadingText ("Purchase succesfull !");
			actualInApp.Purchase();
		}
		else if(obj.IsFailed)
		{
			purchasingGUI.UpdateLoadingText ("Purchase failed !");
		}

		Invoke ("HideLoadingPanel", 3f);
	}

	void HideLoadingPanel()
	{
		purchasingGUI.HidePanel ();
		HidePanel ();
	}

	public void Cancel()
	{
		if(wCallback!=null)
			wCallback.Invoke (0);
		HidePanel ();
	}
}
