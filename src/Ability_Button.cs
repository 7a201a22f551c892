/*
 * Wraps one ability button whose scene objects are found by name from an id, and switches its look
 * and input state. Init must run before any other method, because it looks up every sprite, text
 * and tk2d input component, hides the hover and active sprites, makes the flash sprite transparent
 * and ends by deactivating the button. Activate and Deactivate swap between the coloured and "_bw"
 * sprite and turn the click and hover components on or off. Disable also shows a lock icon and
 * clears the cost text. Flash fades the flash sprite in and then out.
 */
using UnityEngine;
using Holoville.HOTween;

public class Ability_Button
{
    public GameObject master_gameobject;
    public string id = "no id";
    public tk2dSlicedSprite slcsprite_button;
    public tk2dSlicedSprite slcsprite_button_hover;
    public tk2dSprite sprite_flash;
    public tk2dSprite sprite_active;
    public tk2dSprite sprite_cost;
    public tk2dTextMesh text_cost;
    public tk2dUIItem UI_item;
    public tk2dUIHoverItem UI_hover;
    public bool is_enabled;

    // Use this for initialization
    public void Init(string pid)
    {
        id = pid;
        master_gameobject = GameObject.Find("Button_Ability_" + id);
        UI_item = master_gameobject.GetComponent<tk2dUIItem>();
        UI_hover = master_gameobject.GetComponent<tk2dUIHoverItem>();
        slcsprite_button = GameObject.Find("Sprite_" + id).GetComponent<tk2dSlicedSprite>();
        // over_name only feeds the error message; the hover sprite itself comes from the hover
        // component's over-state object.
        string over_name = "Sprite_" + id + "_Hover";
        GameObject hover_go = UI_hover.overStateGO;
        if (!hover_go)
        {
            Log.Error("Ability_Button::Init Error finding " + over_name, null);
        }
        slcsprite_button_hover = hover_go.GetComponent<tk2dSlicedSprite>();
        slcsprite_button_hover.gameObject.SetActive(false);
        sprite_active = GameObject.Find("Sprite_" + id + "_Active").GetComponent<tk2dSprite>();
        sprite_active.gameObject.SetActive(false);
        sprite_cost = GameObject.Find("Sprite_Scrap_" + id).GetComponent<tk2dSprite>();
        text_cost = GameObject.Find("Text_" + id + "_Cost").GetComponent<tk2dTextMesh>();
        sprite_flash = GameObject.Find("Sprite_" + id + "_Flash").GetComponent<tk2dSprite>();
        // Alpha 0 keeps the flash hidden until Flash tweens it in.
        sprite_flash.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        Deactivate();
    }

    public void Deactivate()
    {
        // For example, id "Ab" gives the sprite name "button_ability_ab_bw".
        slcsprite_button.SetSprite("button_ability_" + id.ToLower() + "_bw");
        UI_item.enabled = false;
        UI_hover.enabled = false;
        is_enabled = false;
        // Deactivate hides the active marker, but Activate does not show it again; only
        // Set_Active(true) does.
        Set_Active(false);
    }

    
    public void Activate()
    {
        slcsprite_button.SetSprite("button_ability_" + id.ToLower());
        UI_item.enabled = true;
        UI_hover.enabled = true;
        is_enabled = true;
    }

    public void Flash()
    {
        // Fade in
        TweenParms parms = new TweenParms();
        parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
        parms.Ease(EaseType.EaseInExpo);
        HOTween.To(sprite_flash, 0.25f, parms);
        
        // Fade out
        parms = new TweenParms();
        parms.Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
        parms.Ease(EaseType.EaseOutExpo);
        // The delay matches the fade-in length, so the fade-out starts as the fade-in ends and the
        // whole flash lasts 0.5 s.
        parms.Delay(0.25f);
        HOTween.To(sprite_flash, 0.25f, parms);

    }

    public void Set_Active(bool b)
    {
        sprite_active.gameObject.SetActive(b);
    }

    public void Disable()
    {
        Deactivate();
        UI_hover.enabled = false;
        sprite_cost.SetSprite("icon_lock");
        text_cost.text = string.Empty;
    }
}
