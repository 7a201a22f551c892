/*
 * Runs the store panel. It finds or creates the panel, binds its text meshes and buy-button
 * colliders, and shows each pack either as a price with an active button or as a bought label with
 * an inactive button, based on ARM_Vars.shop_items. A buy or restore click records which item is
 * in flight, sets status, opens a modal dialog with a spinner and passes the request to Game_Shop.
 * The Event_* handlers finish that path: they act only while the dialog is active in the hierarchy
 * and status matches the request, then swap the spinner for an OK button, show a translated result
 * and refresh the buttons. Init must run first because it fills the fields the rest of the class
 * reads.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GUI_Shop : MonoBehaviour
{
	/// <summary>
	/// Root panel that Open and Close toggle and Is_Active reports on; Init replaces it with the
	/// object named "Panel_Shop".
	/// </summary>
	public GameObject shop;
	
	/// <summary>
	/// Each pack has a price text, a bought text and a collider below; Update_Buttons shows exactly
	/// one of the two texts and enables the collider only while the price is shown.
	/// </summary>
	public tk2dTextMesh text_military_pack_price;
	public tk2dTextMesh text_military_pack_bought;
	
	public tk2dTextMesh text_technology_pack_price;
	public tk2dTextMesh text_technology_pack_bought;
	
	public tk2dTextMesh text_hitech_pack_price;
	public tk2dTextMesh text_hitech_pack_bought;
	
	public tk2dTextMesh text_combo_pack_price;
	public tk2dTextMesh text_combo_pack_bought;
	public tk2dTextMesh text_combo_pack_desc;
	
	public tk2dTextMesh text_stars_15_price;
	public tk2dTextMesh text_stars_15_bought;
	
	public tk2dTextMesh text_stars_30_price;
	public tk2dTextMesh text_stars_30_bought;
	
	public tk2dTextMesh text_stars_60_price;
	public tk2dTextMesh text_stars_60_bought;
	
	/// <summary>
	/// Update_Buttons switches these off for packs that already count as owned, and on for the
	/// rest.
	/// </summary>
	public BoxCollider collider_military_pack;
	public BoxCollider collider_technology_pack;
	public BoxCollider collider_hitech_pack;
	public BoxCollider collider_combo_pack;
	
	public BoxCollider collider_stars_15_pack;
	public BoxCollider collider_stars_30_pack;
	public BoxCollider collider_stars_60_pack;
	
	/// <summary>
	/// In the waiting layout only cancel and the spinner are shown; once a result arrives only OK
	/// is shown.
	/// </summary>
	public GameObject dialog_shop;
	public GameObject button_shop_ok;
	public GameObject button_shop_cancel;
	public tk2dSprite sprite_shop_spinner;
	public tk2dTextMesh text_shop;
	
	/// <summary>
	/// When the panel is created in-game, Get_Instance rebinds these to the GUI camera.
	/// </summary>
	public tk2dCameraAnchor anchor_lc;
	public tk2dCameraAnchor anchor_mc;
	
	/// <summary>
	/// Tells which request the dialog is waiting on. A handler for the other kind does nothing, so
	/// a purchase result that arrives while status is Restore leaves the dialog unchanged.
	/// </summary>
	enum Status
	{
		None,
		Restore,
		Purchase
	};
	private Status status = Status.None;
	
	/// <summary>
	/// current_item_id is the store product id given to Game_Shop.Buy_Item; current_gui_item_id is
	/// the translation key for the dialog heading. Each click overwrites both, and they are not
	/// cleared when the dialog closes.
	/// </summary>
	private string current_item_id = string.Empty;
	private string current_gui_item_id = string.Empty;
	
	/// <summary>
	/// Filled in Init and merged into Game_Manager.text_mesh_list.
	/// </summary>
	private List<GameObject> text_mesh_list = new List<GameObject>();
	
// ------------------------------------------------------------------------------------------
#region Singleton
    public static GUI_Shop instance { get { return Get_Instance(); } }

    protected static GUI_Shop singleton_instance = null;

    /// <summary>
    /// Resolves lazily in three steps: the cached instance, then a scene search, then the
    /// "Panel_Shop" prefab from Resources. If the prefab can't be loaded, it logs an error and
    /// returns null.
    /// </summary>
    public static GUI_Shop Get_Instance()
    {
        // Unity's bool conversion treats a destroyed object as false, so a destroyed instance is
        // looked up again.
        if (singleton_instance)
        {
            return singleton_instance;
        }
        else
        {
            singleton_instance  = FindObjectOfType(typeof(GUI_Shop)) as GUI_Shop;
            if (singleton_instance == null)
            {
				// Find prefab
				Object gui_shop = Resources.Load ("Panel_Shop");
                if (gui_shop)
                {
                    GameObject go = Instantiate (gui_shop, new Vector3(0,0,0), Quaternion.identity) as GameObject;
                    go.name = "Panel_Shop";
					// GetComponentInChildren also checks the root object itself.
					singleton_instance = go.GetComponentInChildren<GUI_Shop>();
					
					// Change parent
					if (Game_Manager.Get_Instance ().game_state == Game_State.Ingame)
					{
						go.transform.parent = Game_Manager.Get_Instance ().GUI_ingame.gameObject.transform;
						// GameObject.Find with a path only sees active objects, so these anchor
						// paths must exist and be active under the new panel.
						singleton_instance.anchor_lc = GameObject.Find("Panel_Shop/Shop/Anchor (LowerCenter)").GetComponent<tk2dCameraAnchor>();
						singleton_instance.anchor_mc = GameObject.Find("Panel_Shop/Shop/Anchor (MiddleCenter)").GetComponent<tk2dCameraAnchor>();
						singleton_instance.anchor_lc.AnchorCamera = Game_Manager.camera_GUI.camera;
						singleton_instance.anchor_mc.AnchorCamera = Game_Manager.camera_GUI.camera;
						// Init merges the shop's texts into Game_Manager.text_mesh_list, so it has
						// to run before Translate for the new texts to be included.
						go.GetComponentInChildren<GUI_Shop>().Init ();
						Game_Manager.Get_Instance ().Translate ();
					}
					else
					{
						// Init is not called on this branch; the panel stays as instantiated until
						// something calls Init.
						go.transform.parent = GameObject.Find ("GUI").transform;
					}
                }
                else
                {
                    Log.Error ("Unable to find GUI_Shop singleton instance");
                }
            }
            return singleton_instance;
        }
    }
#endregion
// ------------------------------------------------------------------------------------------
	
	public void Init()
	{
		// Binds every reference through global GameObject.Find, which returns only active objects,
		// so the panel and its children must be active when this runs. The final step hides the
		// panel.
		Log.Message ("GUI_Shop::Init");
		
		// Clears any earlier request so stray store callbacks are ignored.
		status = Status.None;
		
		// Text
		Game_Manager gm = Game_Manager.Get_Instance ();
		GameObject[] text_list = GameObject.FindGameObjectsWithTag ("UI_Text");
		// All UI_Text-tagged objects in the scene are passed with the panel name to
		// Game_Funcs.Advanced_List_Add.
		text_mesh_list = Game_Funcs.Advanced_List_Add (text_list, "Panel_Shop");
		gm.text_mesh_list = Game_Funcs.Merge_List (gm.text_mesh_list, text_mesh_list);
		
		shop = GameObject.Find ("Panel_Shop");
		
		text_military_pack_price = GameObject.Find ("Text_Military_Tower_Pack_Price").GetComponent<tk2dTextMesh>();
		text_military_pack_bought = GameObject.Find ("Text_Military_Tower_Pack_Bought").GetComponent<tk2dTextMesh>();
		
		text_technology_pack_price = GameObject.Find ("Text_Technology_Tower_Pack_Price").GetComponent<tk2dTextMesh>();
		text_technology_pack_bought = GameObject.Find ("Text_Technology_Tower_Pack_Bought").GetComponent<tk2dTextMesh>();
		
		text_hitech_pack_price = GameObject.Find ("Text_Hitech_Tower_Pack_Price").GetComponent<tk2dTextMesh>();
		text_hitech_pack_bought = GameObject.Find ("Text_Hitech_Tower_Pack_Bought").GetComponent<tk2dTextMesh>();
		
		text_combo_pack_price = GameObject.Find ("Text_Combo_Tower_Pack_Price").GetComponent<tk2dTextMesh>();
		text_combo_pack_bought = GameObject.Find ("Text_Combo_Tower_Pack_Bought").GetComponent<tk2dTextMesh>();		
		text_combo_pack_desc  = GameObject.Find ("Text_Combo_Tower_Pack_Desc").GetComponent<tk2dTextMesh>();
		
		text_stars_15_price = GameObject.Find ("Text_Stars_15_Pack_Price").GetComponent<tk2dTextMesh>();
		text_stars_15_bought = GameObject.Find ("Text_Stars_15_Pack_Bought").GetComponent<tk2dTextMesh>();
		
		text_stars_30_price = GameObject.Find ("Text_Stars_30_Pack_Price").GetComponent<tk2dTextMesh>();
		text_stars_30_bought = GameObject.Find ("Text_Stars_30_Pack_Bought").GetComponent<tk2dTextMesh>();
		
		text_stars_60_price = GameObject.Find ("Text_Stars_60_Pack_Price").GetComponent<tk2dTextMesh>();
		text_stars_60_bought = GameObject.Find ("Text_Stars_60_Pack_Bought").GetComponent<tk2dTextMesh>();
		
		collider_military_pack = GameObject.Find ("Button_Military_Tower_Pack_Buy").GetComponent<BoxCollider>();
		collider_technology_pack = GameObject.Find ("Button_Technology_Tower_Pack_Buy").GetComponent<BoxCollider>();
		collider_hitech_pack = GameObject.Find ("Button_Hitech_Tower_Pack_Buy").GetComponent<BoxCollider>();
		collider_combo_pack = GameObject.Find ("Button_Combo_Tower_Pack_Buy").GetComponent<BoxCollider>();
		
		collider_stars_15_pack = GameObject.Find ("Button_Stars_15_Pack_Buy").GetComponent<BoxCollider>();
		collider_stars_30_pack = GameObject.Find ("Button_Stars_30_Pack_Buy").GetComponent<BoxCollider>();
		collider_stars_60_pack = GameObject.Find ("Button_Stars_60_Pack_Buy").GetComponent<BoxCollider>();
		
		dialog_shop = GameObject.Find ("Dialog_Shop");
		button_shop_ok = GameObject.Find ("Button_Shop_Ok");
		button_shop_cancel = GameObject.Find ("Button_Shop_Cancel");
		sprite_shop_spinner = GameObject.Find ("Sprite_Shop_Spinner").GetComponent<tk2dSprite>();
		text_shop = GameObject.Find ("Text_Shop").GetComponent<tk2dTextMesh>();
		
		// The dialog is hidden and the buttons are refreshed before the panel is hidden;
		// Update_Buttons needs every reference found above.
		dialog_shop.SetActive (false);
		
		Update_Buttons ();
		
		shop.SetActive (false);
	}
	
// ------------------------------------------------------------------------------------------
#region Update
	
	// Update is called once per frame
	void Update () 
	{
	}
#endregion
// ------------------------------------------------------------------------------------------
	
	public void Close()
	{
		// Hides the dialog together with the panel, so any request still waiting no longer updates
		// anything, because handlers check activeInHierarchy.
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_close");
		
		dialog_shop.SetActive (false);
		shop.SetActive (false);
		
		Game_Manager gm = Game_Manager.Get_Instance ();
		
		// In-game, the game resumes only if the pause menu is not open; closing over the menu
		// leaves the game paused.
		if (gm.game_state == Game_State.Ingame && gm.GUI_ingame.panel_menu.activeSelf == false)
		{
			gm.Resume ();
		}
	}
	
	public void Open()
	{
		Game_Manager gm = Game_Manager.Get_Instance ();
		
		if (gm.game_state == Game_State.Ingame)
		{
		}
		
		// Runs before Update_Buttons, which reads the unlock flags in ARM_Vars.shop_items.
		Game_Manager.Get_Instance().Update_Inventory();
		
		Update_Buttons ();
				
		shop.SetActive (true);
		
		AudioController.Play("UI_open");
	}
	
	public void Background_Click()
	{
		Close ();
		AudioController.Play("UI_click");
	}
	
	public bool Is_Active()
	{
		// Checks the panel's own active flag, not whether its parents are active.
		return shop.activeSelf;	
	}
	
// ------------------------------------------------------------------------------------------
#region Dialog shop
	
	private void Open_Dialog(Status s)
	{
		// Status is set before the store call is made, so a result that comes back quickly still
		// passes the status check.
		status = s;
		
		TweenParms parms = new TweenParms ();
		// Grows the dialog to full scale over 0.2 s with a linear ease; Close_Dialog shrinks it to
		// (0,0,1).
		parms.Prop("localScale", new Vector3(1f, 1f, 1f));
        parms.Ease (EaseType.Linear);
        Holoville.HOTween.HOTween.To (dialog_shop.transform, 0.2f, parms)
            .ApplyCallback (CallbackType.OnComplete, delegate() {
        });
		
		// Starts in the waiting layout: cancel visible, OK hidden, spinner on.
		dialog_shop.SetActive (true);
		button_shop_ok.SetActive(false);
		button_shop_cancel.SetActive(true);
		sprite_shop_spinner.gameObject.SetActive(true);
		
		AudioController.Play("UI_open");
	}
	
	private void Close_Dialog()
	{
		// Reset right away rather than when the tween ends, so any result that arrives during or
		// after the 0.2 s shrink is ignored.
		status = Status.None;
		
		TweenParms parms = new TweenParms ();
		parms.Prop("localScale", new Vector3(0f, 0f, 1f));
        parms.Ease (EaseType.Linear);
        Holoville.HOTween.HOTween.To (dialog_shop.transform, 0.2f, parms)
            .ApplyCallback (CallbackType.OnComplete, delegate() {
				// When the shrink ends the dialog is left active at zero scale with the waiting
				// layout already set, ready for the next Open_Dialog.
				dialog_shop.SetActive (true);
				button_shop_ok.SetActive(false);
				button_shop_cancel.SetActive(true);
				sprite_shop_spinner.gameObject.SetActive(true);
        });
		
		
		AudioController.Play("UI_open");
	}
	
	public void Restore()
	{
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_open");
		
		Open_Dialog(Status.Restore);
		
		text_shop.text = Translator.Instance.Get_Text("restoring_purchases");
		// The refreshes below run as soon as Restore_Purchases returns; the success or failure
		// message comes separately through Event_Restore_Done.
		Game_Shop.Restore_Purchases();
		
		Game_Manager gm = Game_Manager.Get_Instance();
		gm.Update_Inventory();
		gm.Recalculate_Stars();
		gm.Update_Stars();
	}
	
	public void Event_Restore_Done(bool ok)
	{
		// Unity null also covers a destroyed object, so a callback that arrives after the panel is
		// gone returns here.
		if (dialog_shop == null)
		{
			return;
		}
		
		// If the shop was closed, or a purchase is pending instead, the callback changes nothing,
		// not even the buttons.
		if(dialog_shop.activeInHierarchy && status == Status.Restore)
		{
			button_shop_ok.SetActive(true);
			button_shop_cancel.SetActive(false);
			sprite_shop_spinner.gameObject.SetActive(false);
			
			
			// The message depends only on the flag; the unlock state itself is read again by
			// Update_Buttons.
			if (ok)
			{
				text_shop.text = Translator.Instance.Get_Text("restore_ok");
			}
			else
			{
				text_shop.text = Translator.Instance.Get_Text("restore_failed");
			}
			
			Update_Buttons ();
		}
	}
	
	public void Event_Purchase_Cancelled(PurchasableItem item)
	{
		if (dialog_shop == null)
		{
			return;
		}
		
		if(dialog_shop.activeInHierarchy && status == Status.Purchase)
		{
			button_shop_ok.SetActive(true);
			button_shop_cancel.SetActive(false);
			sprite_shop_spinner.gameObject.SetActive(false);
			
			// The heading comes from current_gui_item_id, so all three star packs show the same
			// "star_packs" heading, not their size.
			text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying_cancelled");
			
			Update_Buttons ();
		}
	}

	/// <summary>
	/// Same shape as the cancel handler; only the status message key differs.
	/// </summary>
	public void Event_Purchase_Failed(PurchasableItem item)
	{
		if (dialog_shop == null)
		{
			return;
		}
		
		if(dialog_shop.activeInHierarchy && status == Status.Purchase)
		{
			button_shop_ok.SetActive(true);
			button_shop_cancel.SetActive(false);
			sprite_shop_spinner.gameObject.SetActive(false);
			
			text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying_failed");
			
			Update_Buttons ();
		}
	}

	/// <summary>
	/// The outcome is shown through current_gui_item_id, not through the item argument.
	/// </summary>
	public void Event_Purchase_Complete(PurchasableItem item)
	{
		if (dialog_shop == null)
		{
			return;
		}
		
		if(dialog_shop.activeInHierarchy && status == Status.Purchase)
		{
			button_shop_ok.SetActive(true);
			button_shop_cancel.SetActive(false);
			sprite_shop_spinner.gameObject.SetActive(false);
			
			text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying_ok");
			
			Update_Buttons ();
		}
	}
	
	/// <summary>
	/// Same shape as the cancel handler; only the status message key differs.
	/// </summary>
	public void Event_Purchase_Deferred(PurchasableItem item)
	{
		if (dialog_shop == null)
		{
			return;
		}
		
		if(dialog_shop.activeInHierarchy && status == Status.Purchase)
		{
			button_shop_ok.SetActive(true);
			button_shop_cancel.SetActive(false);
			sprite_shop_spinner.gameObject.SetActive(false);
			
			text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying_deferred");
			
			Update_Buttons ();
		}
	}

#endregion
// ------------------------------------------------------------------------------------------
#region Callbacks
	
	public void Military_Pack_Click()
	{
        // 2014.12.10 : Add - to play Sound
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_open");
		
        // 2014.12.10 : Add - comment : save building unit names to display in shop pop-up
		current_gui_item_id = "military_tower_pack";
		// Both ids are set before Open_Dialog and Buy_Item because the Event_* handlers read
		// current_gui_item_id to build their message.
		current_item_id = "com.prilalio.alienrobotmonsters.military_tower_pack";
		
		Open_Dialog(Status.Purchase);
		
        // 2014.12.10 : Add - comment : display "buying" message
		text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying");
		
		Game_Shop.Buy_Item(current_item_id);
	}

	public void Technology_Pack_Click()
	{
        // 2014.12.10 : Add - to play Sound
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_open");
		
        // 2014.12.10 : Add - comment : save building unit names to display in shop pop-up
		current_gui_item_id = "technology_tower_pack";
		
		// Same order as the military pack: ids first, then dialog, then the store call.
		current_item_id = "com.prilalio.alienrobotmonsters.technology_tower_pack";
				
		Open_Dialog(Status.Purchase);
		
        // 2014.12.10 : Add - comment : display "buying" message
		text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying");
		
		Game_Shop.Buy_Item(current_item_id);
	}
	
	public void Combo_Pack_Click()
	{
        // 2014.12.10 : Add - to play Sound
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_open");
		
        // 2014.12.10 : Add - comment : save building unit names to display in shop pop-up
		current_gui_item_id = "combo_tower_pack";
		
		current_item_id = "com.prilalio.alienrobotmonsters.combo_tower_pack";
		
		ARM_Vars v = ARM_Vars.Get_Instance();
		Shop_Items_Status s = v.shop_items;
        // Exactly one of the two single packs owned swaps the product to the discount id and keeps
        // the combo heading. For example, military owned and technology not gives
        // discount_tower_pack. This test must match the price choice in Update_Buttons so the
        // price shown matches the product bought.
        if ((s.unlocked_military_pack && !s.unlocked_technology_pack) || (!s.unlocked_military_pack && s.unlocked_technology_pack))
        {	
			current_gui_item_id = "combo_tower_pack";
			current_item_id = "com.prilalio.alienrobotmonsters.discount_tower_pack";
        }
		
		Open_Dialog(Status.Purchase);
		
        // 2014.12.10 : Add - comment : display "buying" message
		text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying");
		
		Game_Shop.Buy_Item(current_item_id);
	}
	
	public void Hitech_Pack_Click()
	{
        // 2014.12.10 : Add - to play Sound
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_open");
		
        // 2014.12.10 : Add - comment : save building unit names to display in shop pop-up
		current_gui_item_id = "hitech_tower_pack";
		
		// Same order as the other packs: ids first, then dialog, then the store call.
		current_item_id = "com.prilalio.alienrobotmonsters.hitech_tower_pack";
		
		Open_Dialog(Status.Purchase);
		
        // 2014.12.10 : Add - comment : display "buying" message
		text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying");
		
		Game_Shop.Buy_Item(current_item_id);
	}
	
	public void Stars_15_Pack_Click()
	{
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_open");
		
		// All three star packs share the "star_packs" heading key; only the product id tells them
		// apart.
		current_gui_item_id = "star_packs";
		current_item_id = "com.prilalio.alienrobotmonsters.stars_pack_15";
		
		Open_Dialog(Status.Purchase);
		text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying");
		
		Game_Shop.Buy_Item(current_item_id);
	}

	public void Stars_30_Pack_Click()
	{
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_open");
		
		current_gui_item_id = "star_packs";
		// Same flow as the 15-star pack, with the 30-star product id.
		current_item_id = "com.prilalio.alienrobotmonsters.stars_pack_30";
		
		Open_Dialog(Status.Purchase);
		text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying");
		
		Game_Shop.Buy_Item(current_item_id);
	}
	
	public void Stars_60_Pack_Click()
	{
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_open");
		
		current_gui_item_id = "star_packs";
		// Same flow as the 15-star pack, with the 60-star product id.
		current_item_id = "com.prilalio.alienrobotmonsters.stars_pack_60";
		
		Open_Dialog(Status.Purchase);
		text_shop.text = Translator.Instance.Get_Text(current_gui_item_id).ToUpper() + "\n\n" + Translator.Instance.Get_Text("buying");
		
		Game_Shop.Buy_Item(current_item_id);
	}
	
	public void Update_Buttons()
	{
		// Each pack is shown as owned or for sale, and its price is fetched only when it is for
		// sale. The item returned by Get_Item_By_Id is used without a null check, so each id here
		// has to resolve.
		ARM_Vars v = ARM_Vars.Get_Instance ();
		Shop_Items_Status s = v.shop_items;
		// Owning the combo or discount pack also counts as owning the military pack.
		if (s.unlocked_military_pack || s.unlocked_combo_pack || s.unlocked_discount_pack)
		{
			text_military_pack_bought.gameObject.SetActive(true);
			text_military_pack_price.gameObject.SetActive(false);
			collider_military_pack.enabled = false;
		}
		else
		{ 
			text_military_pack_bought.gameObject.SetActive(false);
			text_military_pack_price.gameObject.SetActive(true);
			collider_military_pack.enabled = true;
			
			PurchasableItem pi = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters.military_tower_pack");
			
        	string price = pi.localizedPriceString;
      		// A null price keeps the previous text, except in the editor, where "N/A" is shown.
      		if ( price != null ) {
        		text_military_pack_price.text = price;
      		} else if ( Application.isEditor ) {
        		text_military_pack_price.text = "N/A";
      		}
		}
		
		// Same rule as military: the combo or discount pack covers the technology pack.
		if (s.unlocked_technology_pack || s.unlocked_combo_pack || s.unlocked_discount_pack)
		{
			text_technology_pack_bought.gameObject.SetActive(true);
			text_technology_pack_price.gameObject.SetActive(false);
			collider_technology_pack.enabled = false;
		}
		else
		{ 
			text_technology_pack_bought.gameObject.SetActive(false);
			text_technology_pack_price.gameObject.SetActive(true);
			collider_technology_pack.enabled = true;
			
			PurchasableItem pi = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters.technology_tower_pack");
			
        	string price = pi.localizedPriceString;
      		if ( price != null ) {
        		text_technology_pack_price.text = price;
      		} else if ( Application.isEditor ) {
        		text_technology_pack_price.text = "N/A";
      		}
		}
		
		// The hitech pack depends only on its own flag; combo ownership does not cover it.
		if (s.unlocked_hitech_pack)
		{
			text_hitech_pack_bought.gameObject.SetActive(true);
			text_hitech_pack_price.gameObject.SetActive(false);
			collider_hitech_pack.enabled = false;
		}
		else
		{ 
			text_hitech_pack_bought.gameObject.SetActive(false);
			text_hitech_pack_price.gameObject.SetActive(true);
			collider_hitech_pack.enabled = true;
			
			PurchasableItem pi = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters.hitech_tower_pack");
			
        	string price = pi.localizedPriceString;
      		if ( price != null ) {
        		text_hitech_pack_price.text = price;
      		} else if ( Application.isEditor ) {
        		text_hitech_pack_price.text = "N/A";
      		}
		}
		
		// The combo counts as owned if it or the discount pack was bought, or if both single packs
		// are owned. For example, military and technology both true shows "bought" even though the
		// combo flag is false.
		if (s.unlocked_combo_pack || s.unlocked_discount_pack || (s.unlocked_military_pack && s.unlocked_technology_pack))
		{
			text_combo_pack_bought.gameObject.SetActive(true);
			text_combo_pack_price.gameObject.SetActive(false);
			collider_combo_pack.enabled  = false;
		}
		else
		{ 
			text_combo_pack_bought.gameObject.SetActive(false);
			text_combo_pack_price.gameObject.SetActive(true);
			collider_combo_pack.enabled  = true;
			
			PurchasableItem pi = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters.combo_tower_pack");
			
			// Same test as Combo_Pack_Click, so the price shown is the discount price whenever a
			// click would buy the discount product.
			if ((s.unlocked_military_pack && !s.unlocked_technology_pack) || (!s.unlocked_military_pack && s.unlocked_technology_pack))
			{
				pi = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters.discount_tower_pack");
			}
			
			string price = pi.localizedPriceString;
      		if ( price != null ) {
        		text_combo_pack_price.text = price;
      		} else if ( Application.isEditor ) {
        		text_combo_pack_price.text = "N/A";
      		}
		}
		
		// Each star pack is shown as bought once its flag is set, which disables its button.
		if (s.unlocked_stars_pack_15)
		{
			text_stars_15_bought.gameObject.SetActive(true);
			text_stars_15_price.gameObject.SetActive(false);
			collider_stars_15_pack.enabled = false;
		}
		else
		{ 
			text_stars_15_bought.gameObject.SetActive(false);
			text_stars_15_price.gameObject.SetActive(true);
			collider_stars_15_pack.enabled = true;
			
			PurchasableItem pi = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters.stars_pack_15");

        	string price = pi.localizedPriceString;
      		if ( price != null ) {
        		text_stars_15_price.text = price;
      		} else if ( Application.isEditor ) {
        		text_stars_15_price.text = "N/A";
      		}
		}
		
		// Same rule as the 15-star pack, using the 30-star flag.
		if (s.unlocked_stars_pack_30)
		{
			text_stars_30_bought.gameObject.SetActive(true);
			text_stars_30_price.gameObject.SetActive(false);
			collider_stars_30_pack.enabled = false;
		}
		else
		{ 
			text_stars_30_bought.gameObject.SetActive(false);
			text_stars_30_price.gameObject.SetActive(true);
			collider_stars_30_pack.enabled = true;
			
			PurchasableItem pi = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters.stars_pack_30");
			
        	string price = pi.localizedPriceString;
      		if ( price != null ) {
        		text_stars_30_price.text = price;
      		} else if ( Application.isEditor ) {
        		text_stars_30_price.text = "N/A";
      		}
		}
		
		// Same rule as the 15-star pack, using the 60-star flag.
		if (s.unlocked_stars_pack_60)
		{
			text_stars_60_bought.gameObject.SetActive(true);
			text_stars_60_price.gameObject.SetActive(false);
			collider_stars_60_pack.enabled = false;
		}
		else
		{ 
			text_stars_60_bought.gameObject.SetActive(false);
			text_stars_60_price.gameObject.SetActive(true);
			collider_stars_60_pack.enabled = true;
			
			PurchasableItem pi = Game_Shop.Get_Item_By_Id("com.prilalio.alienrobotmonsters.stars_pack_60");
			
        	string price = pi.localizedPriceString;
      		if ( price != null ) {
        		text_stars_60_price.text = price;
      		} else if ( Application.isEditor ) {
        		text_stars_60_price.text = "N/A";
      		}
		}
	}
	
	public void Shop_Ok_Click()
	{
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_close");
		
        // 2014.12.10 : Add - close pop-up
		Close_Dialog();
	}
	
	public void Shop_Cancel_Click()
	{
		AudioController.Play("UI_click");
		
		AudioController.Play("UI_close");
		
        // 2014.12.10 : Add - close pop-up
		Close_Dialog();
	}
	
	public void Shop_Reset_Click()
	{
		// Resets the store state, then removes the base_stars amount from both star counts,
		// clamping each at zero. For example, stars 10 with base_stars 15 gives -5, which is
		// clamped to 0.
		Game_Shop.Reset();
		
		ARM_Vars v = ARM_Vars.Get_Instance();
		v.stars -= v.base_stars;
		v.unlocked_stars -= v.base_stars;
		
		if (v.stars < 0)
		{
			v.stars = 0;
		}
		if (v.unlocked_stars < 0)
		{
			v.unlocked_stars = 0;
		}
		
		// Zeroed after the subtraction so a second reset takes nothing more away.
		ARM_Vars.Get_Instance().base_stars = 0;
		Game_Manager.Get_Instance().Update_Inventory();
		Game_Manager.Get_Instance().Update_Stars();
		Update_Buttons();
		
		// Saved last so the stored shop data includes the zeroed base_stars.
		ARM_Vars.Get_Instance().Save_Shop_Data();
	}

#endregion
// ------------------------------------------------------------------------------------------
}
