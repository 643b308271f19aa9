/*
 * While a collider tagged Controlled stays inside this trigger, its SnowMobileBehaviour is pushed
 * along this object's forward axis by m_PushAcceleration per second. A translucent blue tint also
 * flashes on screen.
 */
using UnityEngine;

public class ForwardPusherBehaviour : MonoBehaviour
{
    public float m_PushAcceleration;
    void Start()
    {

    }

    void Update()
    {

    }

    public void OnTriggerStay(Collider collider)
    {
        if (collider.CompareTag("Controlled"))
        {
            SnowMobileBehaviour snowMobile = collider.gameObject.GetComponent<SnowMobileBehaviour>();
            snowMobile.Accelerate(transform.forward * m_PushAcceleration * Time.deltaTime);

            snowMobile.flashAColorOnTheScreen(1,new Color(.5f,.5f,1,.4f),false);
        }
    }
}
