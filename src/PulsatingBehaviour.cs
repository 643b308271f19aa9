/*
 * Pulses the object's scale up to 5% above its starting size until disablePulseBehaviour restores
 * the size.
 */
using UnityEngine;

public class PulsatingBehaviour : MonoBehaviour
{

    private Vector3 m_InitialScale;

    // Use this for initialization
    void Start()
    {
        m_InitialScale = transform.localScale;
    }


    void Update()
    {
        // The eighth power keeps the bump near zero most of the time, giving brief beats about
        // every 0.79 seconds.
        float pulseScale = 1f + Mathf.Pow(Mathf.Abs(Mathf.Sin(Time.time * 4f)), 8f) * .05f;
        transform.localScale = m_InitialScale * pulseScale;
    }

    public void disablePulseBehaviour()
    {
        transform.localScale = m_InitialScale;
        enabled = false;
    }
}
