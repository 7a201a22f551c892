// Stand-in for Unibill's Unibiller (the store plug-in is not available here): a billing front that
// answers unpaid. Its catalogue is the product ids the game names; a purchase never completes, it fails as
// cancelled by the user; restoring restores nothing; every purchase count stays 0 unless a test
// sets one (SetOwnedForTest).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Unibiller {
	const decimal placeholder_price = 0.99m;
	const string placeholder_currency = "USD";

	// The catalogue is made of the ids the game names: an item is added when the game first asks
	// for it (Initialise may also be given a list).
	static List<PurchasableItem> items = new List<PurchasableItem>();
	static Dictionary<string, int> owned = new Dictionary<string, int>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseDeferred;

	public static PurchasableItem[] AllPurchasableItems {
		get { return items.ToArray(); }
	}

	// productIds: more products to offer; null adds none.
	public static void Initialise(List<string> productIds = null) {
		if (productIds != null)
			foreach (string id in productIds)
				GetPurchasableItemById(id);
		if (onBillerReady != null)
			onBillerReady(UnibillState.SUCCESS);
	}

	public static PurchasableItem GetPurchasableItemById(string id) {
		foreach (PurchasableItem item in items)
			if (item.Id == id)
				return item;
		PurchasableItem added = new PurchasableItem(id, placeholder_price, placeholder_currency);
		items.Add(added);
		return added;
	}

	// Nobody pays here: the purchase ends as cancelled by the user.
	public static void initiatePurchase(string id, string developerPayload = "") {
		PurchasableItem item = GetPurchasableItemById(id);
		if (onPurchaseFailed != null)
			onPurchaseFailed(new Unibill.PurchaseFailedEvent(item, Unibill.PurchaseFailureReason.UserCancelled, "no store here"));
	}

	// Nothing was ever bought, so nothing is restored; the restore itself succeeds.
	public static void restoreTransactions() {
		if (onTransactionsRestored != null)
			onTransactionsRestored(true);
	}

	public static int GetPurchaseCount(string id) {
		int count;
		return owned.TryGetValue(id, out count) ? count : 0;
	}

	public static void clearTransactions() {
		owned.Clear();
	}

	// FOR TESTS ONLY (not Unibill's API): marks a product as owned, count times.
	public static void SetOwnedForTest(string id, int count) {
		owned[id] = count;
	}

	// FOR TESTS ONLY (not Unibill's API): back to a fresh store: an empty catalogue, nothing
	// owned, no event handlers (Game_Shop.Init adds its handlers again on each call).
	public static void ResetForTest() {
		items.Clear();
		owned.Clear();
		onBillerReady = null;
		onTransactionsRestored = null;
		onPurchaseFailed = null;
		onPurchaseComplete = null;
		onPurchaseDeferred = null;
	}
}
