/*
 * Plays a two-second burst each time StartAFire succeeds. During a burst the clock gains two extra
 * seconds per second and its particle emission turns on. The object also spins, and the child star
 * renderers sink and grow. Between bursts the stars are hidden and emission is off.
 */
using UnityEngine;

public class FireBehavior : MonoBehaviour
{
    private Renderer[] m_Stars;
    public ClockBehaviour m_Clock;
    public ParticleSystem m_ClockFire;

    System.Random rnd = new System.Random();

    private float fireUntil = float.MinValue;
    private float fireDuration = 2.0f;

    void Start()
    {
        m_Stars = gameObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer star in m_Stars)
        {
            star.transform.Rotate(0, 0, rnd.Next() % 360);
        }
    }

    void Update()
    {
        // Progress falls from 1 at the start of a burst to 0 at its end. Before any burst,
        // fireUntil is float.MinValue, so progress is negative.
        float progress = (fireUntil - Time.time) / fireDuration;
        if (progress > 0)
        {
            m_Clock.addTime(Time.deltaTime * 2f);
            m_ClockFire.enableEmission = true;

            transform.Rotate(0f, 90f * Time.deltaTime, 0f);

            float invProg = 1f - progress;

            float scale = .1f + .2f * invProg;
            Vector3 starScale = new Vector3(scale, scale, scale);

            foreach (Renderer star in m_Stars)
            { 
                star.enabled = true;
                // The tenth power drops fast: at progress 0.9 the height is about 0.35, and at 0.5
                // it is under 0.001.
                star.transform.localPosition = new Vector3(0f, 1f * Mathf.Pow(progress, 10f), star.transform.localPosition.z);
                star.transform.localScale = starScale;
                star.transform.Rotate(0, 0, Time.deltaTime * -180f);
            }
        }
        else
        {
            m_ClockFire.enableEmission = false;
            foreach (Renderer star in m_Stars)
            {
                star.enabled = false;
            }
        }
    }

    public bool StartAFire()
    {
        // A new burst starts only once the previous one has ended, and the return value tells the
        // caller whether it did.
        if (fireUntil < Time.time)
        {
            fireUntil = Time.time + fireDuration;
            return true;
        }
        return false;

    }
}
