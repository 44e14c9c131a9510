// Stand-in for the Unibill billing SDK (Unibill, Unibill.Impl, global Unibiller). There is no store: nothing is ever
// bought, and no purchase completes by itself. Only a test's own call to Unibiller.RaisePurchaseForTest(receipt)
// raises onPurchaseCompleteEvent. The store is the Android player's (GooglePlay) unless a test sets BillingPlatform.
using System;
using Unibill;
using Unibill.Impl;
using UnityEngine;

namespace Unibill {
	public class PurchaseEvent {
		public PurchaseEvent(string receipt) {
			Receipt = receipt;
		}

		public string Receipt { get; private set; }
	}
}

namespace Unibill.Impl {
	public enum BillingPlatform { GooglePlay, AmazonAppstore, AppleAppStore, WindowsPhone8 }
}

public static class Unibiller {
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	public static BillingPlatform BillingPlatform { get; set; } = BillingPlatform.GooglePlay;

	public static void Initialise() {
		Debug.Log("Unibiller.Initialise " + BillingPlatform);
	}

	// For tests only: raises a completed purchase with the store's receipt.
	public static void RaisePurchaseForTest(string receipt) {
		if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(receipt));
	}
}
