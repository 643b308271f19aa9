/*
 * Bobs the object back and forth along the direction taken from its forward axis at Start, 0.06
 * units each way. It moves 1.5 times per unscaled second, so it keeps moving while game time is
 * paused.
 */
using UnityEngine;

public class StartButtonIndicator : MonoBehaviour
{
    private Vector3 m_InitialPosition;
    private Vector3 m_LocalForward;

    void Start()
    {
        m_InitialPosition = this.gameObject.transform.localPosition;
        m_LocalForward = transform.worldToLocalMatrix.MultiplyVector(transform.forward);
    }

    public void Update()
    {
        transform.localPosition = m_InitialPosition + .06f * m_LocalForward * Mathf.Sin(Time.unscaledTime * Mathf.PI * 3f);
    }
}
