/*
 * Particle emitter that follows its parent's position and destroys its own GameObject when
 * finished. With kill_on_end it goes once the particle system is no longer alive. Otherwise it
 * goes only after emission is turned off, for example by Stop, and no particles remain.
 */
using UnityEngine;

public class Emitter : MonoBehaviour
{
    public GameObject parent;
    public bool kill_on_end;

	void Start ()
	{
	
	}

    public void Stop()
    {
        parent = null;
        particleSystem.enableEmission = false;
        particleSystem.loop = false;
    }

	void Update ()
	{
        if (parent)
        {
            transform.position = parent.transform.position;
        }

        if (kill_on_end)
        { 
            if (!particleSystem.IsAlive())
            {
                GameObject.Destroy(gameObject);
            }  
        }
        else
        {
            if (!particleSystem.enableEmission && particleSystem.particleCount < 1)
            {
                GameObject.Destroy(gameObject);
            }   
        }
	}
}
