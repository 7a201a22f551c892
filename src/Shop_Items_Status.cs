using UnityEngine;

/// <summary>
/// Which shop packs are owned, saved under the "shop_" keys.
/// </summary>
public class Shop_Items_Status {
	public bool unlocked_military_pack = false;
	public bool unlocked_technology_pack = false;
	public bool unlocked_hitech_pack = false;
	public bool unlocked_combo_pack = false;
	public bool unlocked_discount_pack = false;
	public bool unlocked_stars_pack_15 = false;
	public bool unlocked_stars_pack_30 = false;
	public bool unlocked_stars_pack_60 = false;
}
