/*
 * Base object for things in a 2D playfield with height. logical_pos holds the ground position,
 * altitude the height above it, and offset a fixed displacement. Each frame it moves by delta and
 * applies drag, gravity and ground contact. It then maps this state to a transform whose y
 * includes altitude and whose z orders depth by ground y. A child named shadow stays on the ground
 * and fades with height, and a positive life_left makes the object destroy itself when that time
 * runs out.
 */
using UnityEngine;

public class ARM_Spatial_Object : MonoBehaviour
{
    public float altitude = 0;
    public float rotate_delta = 0;
    
    public float life_left = 0;
    public bool has_parent = false;
    public bool bounce = false;
    public bool no_movement = false;
    public bool fading_away = false; // fade-away is started
    
    public Vector3 logical_pos = Vector3.zero;
    public Vector3 offset = new Vector3(0, 0, 0);
    /// <summary>
    /// Velocity, laid out as x for ground x, y for altitude and z for ground y, as Update_Movement
    /// reads it.
    /// </summary>
    public Vector3 delta = new Vector3(0, 0, 0);
    
    public tk2dSprite sprite_shadow = null;
    
    // Simulation
    public float mass = 1.0F;
    public bool simulate = true;
    
    [HideInInspector]
    private void Awake ()
    {
        logical_pos = transform.position;
        
        foreach (Transform t in transform)
        {
            if (t.name == "shadow")
            {
                sprite_shadow = t.GetComponent<tk2dSprite>();
                break;
            }
        }
        
        Update_Pos();
    }
    
    public void Draw_Debug ()
    {
        Debug.DrawLine(new Vector3(logical_pos.x + 5, logical_pos.y - 5, 0), new Vector3(logical_pos.x - 5, logical_pos.y + 5, 0), Color.blue);
        Debug.DrawLine(new Vector3(logical_pos.x + 5, logical_pos.y + 5, 0), new Vector3(logical_pos.x - 5, logical_pos.y - 5, 0), Color.blue);
        
        if (altitude > 0)
            Debug.DrawLine(logical_pos, new Vector3(logical_pos.x, logical_pos.y + altitude, 0), Color.blue);
    }
    
    /// <summary>
    /// A life_left of zero or less means no time limit. A positive value counts down, destroys the
    /// object when it reaches zero, and returns false on that frame only.
    /// </summary>
    public bool Handle_Life ()
    {
        float delta =  Game_Timer.Get_Delta();
        
        if (life_left > 0)
        {
            life_left -= delta;
            if (life_left <= 0)
            {
                Destroy(transform.gameObject);
                return false;
            }
            
            return true;
        }
        
        return true;
    }
    
    public void Update_Shadow()
    {
        if (sprite_shadow && !fading_away)
        {
            Vector3 angs = transform.eulerAngles;
            
            // Negated angles counter-rotate the shadow against the object's spin. Placing it at
            // logical_pos + offset, without altitude, keeps it on the ground beneath the object.
            sprite_shadow.transform.localEulerAngles = -angs;
            sprite_shadow.transform.position = logical_pos + offset;
            
            Color col = sprite_shadow.color;
            // Fades linearly with height: altitude 250 gives alpha 0.75, and 1000 or more gives 0.
            float a = 1.0F - altitude / 1000.0F;
            if (a > 1.0F)
                a = 1.0F;
            if (a < 0.0F)
                a = 0.0F;
            col.a = a;
            sprite_shadow.color = col;
        }
    }
    
    private void Update ()
    {
        Basic_Update ();
    }
    
    public void Basic_Update()
    {
        if (!no_movement)
        {
            Update_Movement();
            Update_Delta();
        }
        
        Update_Pos ();
        Update_Shadow ();
        Draw_Debug ();
        
        Handle_Life ();
    }
    
    public void Update_Movement()
    {
        float dt = Game_Timer.Get_Delta();
        
        logical_pos.x += delta.x * dt;
        altitude += delta.y * dt;
        logical_pos.y += delta.z * dt;
        
        if (altitude < 0)
            altitude = 0;
        
        if (rotate_delta != 0)
        {
            Vector3 rot = transform.eulerAngles;
            rot.z += dt * rotate_delta;
            transform.eulerAngles = rot;
        }
    }
    
    
    public void Update_Delta()
    {
        float dt = Game_Timer.Get_Delta();
        
        // Drag scales all velocity by 0.9 per unit of dt*mass: one second at mass 1 keeps 90%, and
        // at mass 2 keeps 81%.
        delta *= Mathf.Pow(0.9F, dt * mass);
        
        if (altitude <= 0)
        {
            if (bounce)
            {
                // A bounce halves and reverses vertical speed, and any result below 1 is zeroed.
                // Landing at -40 gives 20, while landing at -1.5 gives 0.75, which is zeroed.
                delta.y = -delta.y * 0.5F;
                if (delta.y < 1.0F)
                    delta.y = 0.0F;
                
                rotate_delta *= 0.5F;
            }
            else
            {
                // Without bounce, ground contact stops vertical motion and spin, and brakes ground
                // speed to 10% per second.
                rotate_delta = 0.0F;
                delta.y = 0.0F;
                delta.x *= Mathf.Pow(0.1F, dt);
                delta.z *= Mathf.Pow(0.1F, dt);
            }
        }
        else
            delta.y -= 9.1F * mass * dt * 100.0F;
    }
    
    public void Update_Pos()
    {
        Vector3 v = logical_pos + offset;
        
        if (has_parent)
            v += transform.parent.position;
        
        // Depth comes from ground y shifted by 768 over a span of 1536: y -768 gives z -1, 0 gives
        // -0.5, and 768 gives 0. Altitude is not included, so height does not change draw order.
        float shifted_y = v.y + 768.0F;
        v.z = -(1.0F - shifted_y / 1536.0F) + offset.z;
        
        // Drawn x and y come from logical_pos + offset, with altitude lifting y; only the depth
        // above includes the parent position.
        Vector3 work_pos = logical_pos + offset +
            new Vector3(0.0F, altitude, 0.0F);
        v.x = work_pos.x;
        v.y = work_pos.y;
        
        if (!transform.parent) // this is disgusting...
            transform.localPosition = v;
        else
            transform.position = v;
        
        Draw_Debug ();
    }
    
    public void Fade_Away(float delay, float duration)
    {
        if (fading_away)
            Log.Warning("object is already fading away");
            
        Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
        // Tween to alpha 0 via the sprite color, keeping its tint; the shadow is tweened
        // separately because it is its own sprite.
        Color col = GetComponent<tk2dSprite>().color;
        col.a = 0;
        parms.Prop("color", col);
        parms.Ease(Holoville.HOTween.EaseType.Linear);
        parms.Delay(delay);
        Holoville.HOTween.HOTween.To(GetComponent<tk2dSprite>(), duration, parms);
        
        if (sprite_shadow)
        {
            parms = new Holoville.HOTween.TweenParms();
            col = sprite_shadow.color;
            col.a = 0;
            parms.Prop("color", col);
            parms.Ease(Holoville.HOTween.EaseType.Linear);
            parms.Delay(delay);
            Holoville.HOTween.HOTween.To(sprite_shadow, duration, parms);
        }
        
        // Setting this stops Update_Shadow from rewriting the shadow alpha each frame, which would
        // otherwise override the fade.
        fading_away = true;
    }
}
