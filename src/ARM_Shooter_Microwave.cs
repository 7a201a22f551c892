/*
 * Steers a separate beam object, the sibling named microwave_cast under the same parent, toward
 * the closest enemy and deals continuous damage around it. Targets are re-picked only every
 * aq_reload seconds. The cast moves at its own speed plus the tower's mod_speed, and its sprite
 * alpha shows its state. With no target, it drifts back to the tower and fades out.
 */
using UnityEngine;
using System.Collections.Generic; // for lists

public class ARM_Shooter_Microwave : ARM_Shooter
{
	public ARM_Bullet microwave_cast;
	public tk2dSprite sprite_cast;

	public float aq_timer = 0.25f;
	public float aq_reload = 0.25f;

	// Use this for initialization
	void Start()
	{
		Log.Message("Arm_Shooter_Microwave::Start()");
		foreach (Transform child in transform.parent.transform)
		{
			if (child.name == "microwave_cast")
			{
				microwave_cast = child.GetComponent<ARM_Bullet>();
				sprite_cast = microwave_cast.GetComponent<tk2dSprite>();
				// Zero alpha keeps the cast invisible until a target is acquired.
				sprite_cast.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				break;
			}
		}
		target = null;
	}

	public void Set_Cast_Scale(float scale)
	{
		sprite_cast.scale = new Vector3(scale, scale, 1.0f);
	}
	
	// Update is called once per frame
	protected void Update () {
		float dt = Game_Timer.Get_Delta();
		Game_Manager gm = Game_Manager.Get_Instance();

		if (aq_timer <= 0.0f)
		{
			aq_timer = aq_reload;
			bool used_to_have_target = target ? true : false;

			target = gm.level.Get_Closest_Enemy_Target(logical_pos, range, 0.0f, false, null);
			if (target && !used_to_have_target)
			{
				// Target aquired!
				sprite_cast.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
			}
			else if (used_to_have_target && !target)
			{
				sprite_cast.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
			}
		}
		else
		{
			aq_timer -= dt;
		}

		float speed = microwave_cast.speed + parent_tower.mod_speed;

		if (target)
		{
			// The aim point is the target's logical position plus its offset; MoveTowards never
			// overshoots it.
			microwave_cast.logical_pos = Vector3.MoveTowards(microwave_cast.logical_pos, target.logical_pos + target.offset, speed * dt);
			float distance = Game_Funcs.Range(microwave_cast.transform.position, target.logical_pos + target.offset);
			if (distance < 12.0f)
			{
				// Causing damage
				sprite_cast.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
			}
			if (distance < microwave_cast.splash_range)
			{
				// Every robot within splash_range of the cast takes damage per second scaled by
				// dt, and a quarter of that when shielded. Damage 20 at dt 0.02 deals 0.4 per
				// frame, or 0.1 against shields.
				List<ARM_Robot> robots = Game_Manager.Get_Instance().level.Get_Robots_In_Range(microwave_cast.logical_pos + microwave_cast.offset, microwave_cast.splash_range, false);
				foreach (ARM_Robot robot in robots)
				{
					float amount = damage + parent_tower.mod_damage;
					if (robot.shields > 0.0f)
					{
						amount /= 4.0f;
					}
					robot.Take_Damage(amount * dt, null, true, false);
				}
			}
		}
		else if (microwave_cast.logical_pos != parent_tower.logical_pos)
		{
			microwave_cast.logical_pos = Vector3.MoveTowards(microwave_cast.logical_pos, parent_tower.logical_pos, speed * dt);
			float distance = Game_Funcs.Range(microwave_cast.transform.position, parent_tower.logical_pos);
			if (distance < 12.0f)
			{
				sprite_cast.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			}
		}

		Update_Pos();
	}
}
