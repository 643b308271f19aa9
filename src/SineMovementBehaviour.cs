/*
 * Sways the object back and forth along a sine wave around its starting local position and
 * rotation. Each instance gets a random phase offset of up to one radian.
 */
using UnityEngine;

public class SineMovementBehaviour : MonoBehaviour
{

    public float m_Speed = 1.0f;

    private Vector3 m_InitialPosition;
    private Vector3 m_InitialRotation;

    public Vector3 SwayDirection;
    public Vector3 SwayRotation;

    private float random_offset;

    void Start()
    {
        m_InitialPosition = gameObject.transform.localPosition;
        m_InitialRotation = gameObject.transform.localEulerAngles;
        random_offset = UnityEngine.Random.Range(0f, 1f);
    }

    public void Update()
    {
        // The sine peaks at ±1, so SwayDirection and SwayRotation are the full amplitudes; m_Speed
        // scales the time argument in radians per second.
        float sinus = Mathf.Sin(Time.time * m_Speed + random_offset);
        transform.localPosition = m_InitialPosition + SwayDirection * sinus;
        transform.localEulerAngles = m_InitialRotation + SwayRotation * sinus;
    }
}
