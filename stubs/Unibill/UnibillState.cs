// Stand-in for Unibill's UnibillState and the Unibill namespace's failure types (the store plug-in
// is not available here): only the values the game reads.
public enum UnibillState {
	SUCCESS
}

namespace Unibill {
	public enum PurchaseFailureReason {
		UserCancelled
	}

	// What onPurchaseFailed hands over: the item and why it failed.
	public class PurchaseFailedEvent {
		public PurchasableItem PurchasedItem { get; private set; }
		public PurchaseFailureReason Reason { get; private set; }
		public string Message { get; private set; }

		public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason, string message) {
			PurchasedItem = item;
			Reason = reason;
			Message = message;
		}
	}
}
