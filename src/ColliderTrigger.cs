/*
 * Passes any contact with an object tagged Bike, by collision or by trigger, to the ITriggerable
 * component on m_ITriggerable, along with the bike's position.
 */
using UnityEngine;

public class ColliderTrigger : MonoBehaviour
{
    public GameObject m_ITriggerable;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

 
    public void OnCollisionEnter(Collision collision)
    {
        GameObject other = collision.gameObject;
        
        if (other.CompareTag("Bike"))
        {
            // Both handlers look up the component again on every hit.
            m_ITriggerable.GetComponent<ITriggerable>().onTriggered(other.transform.position);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Bike"))
        { 
            m_ITriggerable.GetComponent<ITriggerable>().onTriggered(other.transform.position);
        }
    }

}
