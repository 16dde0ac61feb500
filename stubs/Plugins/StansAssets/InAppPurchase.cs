// Stand-in for Stan's Assets Ultimate Mobile billing: Init connects, but billing answers unpaid: no product is owned and every purchase flow finishes unsuccessful.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_InAppProduct {
	public string id;
}

public class UM_BillingConnectionResult {
	public bool isSuccess;
}

public class UM_PurchaseResult {
	public bool isSuccess;
	public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager {
	static UM_InAppPurchaseManager _instance;
	public static UM_InAppPurchaseManager instance { get { return _instance ?? (_instance = new UM_InAppPurchaseManager()); } }

	public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
	public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

	static readonly HashSet<string> _owned = new HashSet<string>();

	public bool IsInited { get; private set; }

	public void Init() {
		IsInited = true;
		if (OnBillingConnectFinishedAction != null) OnBillingConnectFinishedAction(new UM_BillingConnectionResult { isSuccess = true });
	}

	public bool IsProductPurchased(string id) {
		return _owned.Contains(id);
	}

	// Nothing is ever paid here.
	public void Purchase(string id) {
		Debug.Log("Billing: purchase of " + id + " not paid");
		if (OnPurchaseFlowFinishedAction != null) OnPurchaseFlowFinishedAction(new UM_PurchaseResult { isSuccess = false, product = new UM_InAppProduct { id = id } });
	}

	// Stand-in only, for a test's own call: marks a product owned. Nothing in src, example or settings calls it.
	public static void StandInMarkOwned(string id) {
		_owned.Add(id);
	}

	internal static void Reset() {
		_instance = null;
		_owned.Clear();
		OnBillingConnectFinishedAction = null;
		OnPurchaseFlowFinishedAction = null;
	}
}
