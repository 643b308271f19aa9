/*
 * Internal calls deactivate or reactivate this whole game object; nothing here destroys it.
 */
using UnityEngine;

public class DestroyWithParentBehaviour : MonoBehaviour
{

	void Start () {
		
	}
	
	void Update () {
	
	}

    internal void disable()
    {
        gameObject.SetActive(false);
    }

    internal void enable()
    {
        gameObject.SetActive(true);
    }
}
