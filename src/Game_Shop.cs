/*
 * Wraps the Unibill billing plugin in static calls and re-raises its callbacks as this class's own
 * static events. Init must run before Restore_Purchases or Buy_Item: it subscribes the handlers
 * below to Unibiller and starts Unibill initialisation. In fake_mode, Init also creates a
 * GameObject carrying Game_Shop_Fake, and that object's coroutine later calls
 * Event_Transactions_Restored or Event_Purchase_Complete directly instead of going through the
 * store. Unibill failures whose reason is UserCancelled are rerouted to the cancel event rather
 * than the failure event.
 */
using UnityEngine;

public class Game_Shop {
	/// <summary>
	/// Must be set before Init, because the fake branches in Restore_Purchases and Buy_Item use the
	/// object that Init creates only when this flag is true.
	/// </summary>
	public static bool fake_mode = false;

	/// <summary>
	/// Assigned only by Init when fake_mode is true, otherwise it stays null.
	/// </summary>
	private static Game_Shop_Fake coroutine_object;

	#region Events
	public static event System.Action<bool> onTransactionsRestored;
	public static event System.Action<PurchasableItem> onPurchaseCancelled;
	public static event System.Action<PurchasableItem> onPurchaseFailed;
	public static event System.Action<PurchasableItem> onPurchaseComplete;
	public static event System.Action<PurchasableItem> onPurchaseDeferred;
	#endregion

	// Init unibiller
	public static void Init(){
		Log.Message ("Game_Shop::Init");

		if (fake_mode) {
			GameObject fake_coroutine = new GameObject("Game_Shop_Fake");
			coroutine_object = fake_coroutine.AddComponent(typeof(Game_Shop_Fake)) as Game_Shop_Fake;
		}
		
		Unibiller.onBillerReady += Event_Biller_Ready;
		Unibiller.onTransactionsRestored += Event_Transactions_Restored;
		Unibiller.onPurchaseFailed += Event_Purchase_Failed;
		Unibiller.onPurchaseComplete += Event_Purchase_Complete;
		Unibiller.onPurchaseDeferred += Event_Purchase_Deferred;
		
		// Readiness is not known when this returns; it is reported later through
		// Event_Biller_Ready.
		Unibiller.Initialise(null);
	}
	
	// Biller events
	public static void Event_Biller_Ready(UnibillState state) {
		Log.Message("Game_Shop::Event_Biller_Ready: " + state);
		
		// A failed initialisation is only logged, and no event of this class is raised for it.
		if (state != UnibillState.SUCCESS)
			Log.Error("Errors initializing Unibill!");
	}

	public static void Event_Transactions_Restored(bool ok) {
		Log.Message("Game_Shop::Event_Transactions_Restored: " + ok);

		if(onTransactionsRestored != null)
			onTransactionsRestored(ok);
	}

	public static void Event_Purchase_Cancelled(PurchasableItem item) {
		Log.Message("Game_Shop::Event_Purchase_Cancelled: " + item.Id);
		
		if(onPurchaseCancelled != null)
			onPurchaseCancelled(item);
	}

	public static void Event_Purchase_Failed(Unibill.PurchaseFailedEvent evnt) {
		// Unibill reports a user cancellation as a failure, so it is split off here and only
		// onPurchaseCancelled fires for it.
		if(evnt.Reason == Unibill.PurchaseFailureReason.UserCancelled){
			Event_Purchase_Cancelled(evnt.PurchasedItem);
			return;
		}

		Log.Message("Game_Shop::Event_Purchase_Failed: " + evnt.PurchasedItem.Id);
		
		if(onPurchaseFailed != null)
			onPurchaseFailed(evnt.PurchasedItem);
	}
	
	public static void Event_Purchase_Complete(PurchasableItem item) {
		Log.Message("Game_Shop::Event_Purchase_Complete: " + item.Id);

		// The analytics transaction is recorded only when at least one listener is subscribed, and
		// only after the listeners have run.
		if(onPurchaseComplete != null) {
			onPurchaseComplete(item);
			Game_Analytics.Transaction(item.Id ,item.priceInLocalCurrency, item.isoCurrencySymbol);
		}
	}

	public static void Event_Purchase_Deferred(PurchasableItem item) {
		Log.Message("Game_Shop::Event_Purchase_Deferred: " + item.Id);
		
		if(onPurchaseDeferred != null)
			onPurchaseDeferred(item);
	}

	// Restore purchases
	public static void Restore_Purchases(){
		if (fake_mode) {
			// The fake restore always reports success after the coroutine's wait.
			coroutine_object.Start_Fake("restore");
			return;
		}

		Unibiller.restoreTransactions ();
	}

	// Returns all items
	public static PurchasableItem[] Get_All_Items() {
		return Unibiller.AllPurchasableItems;
	}

	// Returns a item by it's id
	public static PurchasableItem Get_Item_By_Id(string id) {
		return Unibiller.GetPurchasableItemById (id);
	}

	// Buy a item
	public static void Buy_Item(string id) {
		if (fake_mode) {
			// Even in fake mode the item is looked up through Unibill, and the coroutine later
			// passes it to Event_Purchase_Complete.
			coroutine_object.Start_Fake("buy", Get_Item_By_Id(id));
			return;
		}

		Unibiller.initiatePurchase (id, string.Empty);
	}

	// Get owned non consumable item count
	public static int Get_Item_Count(string id) {
		return Unibiller.GetPurchaseCount (id);
	}

	// Clear and reset all our stuff
	public static void Reset() {
		// Clears Unibill's stored transactions. The fake mode object and the event subscriptions
		// are left as they are.
		Unibiller.clearTransactions ();
	}
}
