/*
 * Simulates store responses for Game_Shop's fake mode: a coroutine on this MonoBehaviour waits one
 * frame plus three seconds, then calls Game_Shop's restore or purchase-complete handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game_Shop_Fake : MonoBehaviour {
	public static IEnumerator Fake_Router(string mode, PurchasableItem item) {
		yield return null;
		yield return new WaitForSeconds (3.0f);

		// Any other mode string does nothing after the wait.
		if(mode == "restore")
			Game_Shop.Event_Transactions_Restored(true);
		else if(mode == "buy")
			Game_Shop.Event_Purchase_Complete(item);
	}

	public void Start_Fake(string id, PurchasableItem item = null) {
		StartCoroutine (Fake_Router (id, item));
	}
}
