/*
 * Switches child objects on and off for the influence controller. Disabling hides every child
 * renderer and sets every child Rigidbody's velocity to zero. Re-enabling shows the renderers
 * again but leaves velocities as they are.
 */
using System;
using UnityEngine;

public class BasicInfluenceController : SphereOfInfluenceController
{
    public override void disableBehoaviors()
    {
        iterate(GetComponentsInChildren<Renderer>(), delegate(Renderer r)
        {
            r.enabled = false;
        });

        iterate(GetComponentsInChildren<Rigidbody>(), delegate(Rigidbody r)
        {
            r.velocity = new Vector3();
        });
    }

    private void iterate<T>(T[] componnents, System.Action<T> toCall)
    {
        foreach (T t in componnents)
        {
            toCall(t);
        }
    }

    public override void reEnableBehaviours()
    {
        iterate(GetComponentsInChildren<Renderer>(), delegate(Renderer r)
        {
            r.enabled = true;
        });
    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
