// Stand-in for Unibill's PurchasableItem (the store plug-in is not available here): one product
// of the catalogue, with its id and the price strings the game displays.
public class PurchasableItem {
	public string Id { get; private set; }
	// Placeholder price: the game only shows it (and passes it to analytics on a purchase).
	public decimal priceInLocalCurrency { get; private set; }
	public string isoCurrencySymbol { get; private set; }
	public string localizedPriceString { get; private set; }

	public PurchasableItem(string id, decimal price, string currency) {
		Id = id;
		priceInLocalCurrency = price;
		isoCurrencySymbol = currency;
		localizedPriceString = price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + currency;
	}
}
