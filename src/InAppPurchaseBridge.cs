/*
 * Sells a single remove-ads product through UM_InAppPurchaseManager and applies it: once the
 * manager reports the product as purchased, ads are switched off, the remove-ads button is hidden
 * and the internet check is disabled. Ownership is checked at startup, after every finished
 * purchase flow, and again whenever the purchase action is used.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class InAppPurchaseBridge : MonoBehaviour
{
	public static InAppPurchaseBridge Instance;

	private ObscuredString storedProductID;

	[HideInInspector]
	public ObscuredBool ShowAds = true;

	public GameObject RemoveAdsButton;

	void Awake()
	{
		Instance = this;
	}

	private ObscuredString InAppPurchase_RemoveAds_ID = "RemoveAds";

	void Start()
	{
		//subscribe for billing connect action
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;

		//subscribe to billing purchase flow action
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;

		//init billing
		UM_InAppPurchaseManager.instance.Init();

		// This check runs right after Init, so its answer depends on what the manager knows at
		// that moment.
		if (IsRemoveAdsPurchased)
		{
			DisableAds();
		}
	}

	private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
	{
		//unsubscribe from the action to avoid code execution mode than once
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;

		if (result.isSuccess)
		{
			Debug.Log("Connected");
		}
		else
		{
			Debug.Log("Failed to connect");
		}
	}

	public bool IsInitialized
	{
		get { return UM_InAppPurchaseManager.instance.IsInited; }
	}

	public void PurchaseRemoveAds()
	{
		// An already owned product is applied again locally, and no second purchase is started.
		if (IsRemoveAdsPurchased)
		{
			DisableAds();
		}
		else
		{
			Purchase(InAppPurchase_RemoveAds_ID);
		}
	}

	private void Purchase(string productID)
	{
		UM_InAppPurchaseManager.instance.Purchase(productID);
	}

	public bool IsRemoveAdsPurchased
	{
		get
		{
			return IsProductPurchased(InAppPurchase_RemoveAds_ID);
		}
	}

	private bool IsProductPurchased(string productID)
	{
		return UM_InAppPurchaseManager.instance.IsProductPurchased(productID);
	}

	void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
	{
		if (result.isSuccess)
		{
			Debug.Log("Product " + result.product.id + " purchase Success");
		}
		else
		{
			Debug.Log("Product " + result.product.id + " purchase Failed");
		}

		// This check runs after every flow, for any product and whether or not the flow succeeded,
		// so ads go off whenever remove-ads shows as owned.
		if (IsRemoveAdsPurchased)
		{
			DisableAds();
		}
	}

	private void DisableAds()
	{
		ShowAds = false;
		// RemoveAdsButton must be assigned, because it is used here without a null check.
		RemoveAdsButton.SetActive(false);
		if (CheckInternetConnection.Instance != null)
		{
			CheckInternetConnection.Instance.InternetCheckDisabled = true;
		}
	}
}
