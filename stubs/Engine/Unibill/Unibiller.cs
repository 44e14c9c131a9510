// Stand-in for the Unibill billing SDK (Unibill, Unibill.Impl, global Unibiller). There is no store: nothing is ever
// bought, and no purchase completes by itself. Only a test's own call to Unibiller.RaisePurchaseForTest(receipt)
// raises onPurchaseCompleteEvent. The store in use follows Application.platform unless a test sets BillingPlatform.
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
	public enum BillingPlatform { GooglePlay, AmazonAppstore, AppleAppStore, MacAppStore, WindowsPhone8, Windows8_1, UnityEditor }
}

public static class Unibiller {
	static BillingPlatform? s_BillingPlatform;

	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	// Settable by a test.
	public static BillingPlatform BillingPlatform {
		get {
			if (s_BillingPlatform.HasValue) return s_BillingPlatform.Value;
			switch (Application.platform) {
				case RuntimePlatform.Android: return BillingPlatform.GooglePlay;
				case RuntimePlatform.IPhonePlayer: return BillingPlatform.AppleAppStore;
				default: return BillingPlatform.UnityEditor;
			}
		}
		set { s_BillingPlatform = value; }
	}

	public static void Initialise() {
		Debug.Log("Unibiller.Initialise " + BillingPlatform);
	}

	// For tests only: raises a completed purchase with the store's receipt.
	public static void RaisePurchaseForTest(string receipt) {
		if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(receipt));
	}
}
