/*
 * Drops a hidden meteor onto its starting spot once it is triggered. While falling it shows a
 * smoke trail; on landing it plays a single explosion and keeps a fire burning. Awake records the
 * landing spot and hides both the component and its renderer. onTriggered enables it and moves it
 * up into the sky. disableBehoaviors, called through portal influence, switches every effect off
 * again.
 */
using System;
using UnityEngine;

public class MeteorBehaviour : SphereOfInfluenceController,ITriggerable {

    public ParticleSystem m_SmokeTrail;
    public ParticleSystem m_Fire;
    public ParticleSystem m_Explosion;
    private bool m_ShouldExplode;
    private Vector3 m_Target;

    private System.Random m_Random = new System.Random();

    private float m_Speed = 15f;
    
	// Use this for initialization
	void Awake () {
        // The placed position becomes the landing target the meteor later falls back to.
        m_Target = transform.position;
        enabled = false;
        GetComponent<Renderer>().enabled = false;
    }

    // Update is called once per frame
    void Update () {
        Vector3 targetOffset = (m_Target - transform.position);
        float magnitude = targetOffset.magnitude;
        
        // Anything within 0.1 units counts as landed. Min stops the last step from overshooting:
        // at speed 15 and deltaTime 0.02 it moves 0.3 per frame, or less if less remains.
        if (magnitude > 0.1)
        {
            transform.position += targetOffset.normalized * Mathf.Min(magnitude, m_Speed * Time.deltaTime);
            enableParticleSystem(m_SmokeTrail, true);
            enableParticleSystem(m_Fire, false);
            enableParticleSystem(m_Explosion, false);
            // Arms the explosion during the fall so it plays only on the first landed frame.
            m_ShouldExplode = true;
            GetComponent<Renderer>().enabled = true;
        }
        else
        {
            if (m_ShouldExplode)
            {
                enableParticleSystem(m_Explosion, true);
                print("explode!!!");
                m_ShouldExplode = false;
            }
            enableParticleSystem(m_SmokeTrail, false);
            enableParticleSystem(m_Fire, true);
        }

    }

    private void enableParticleSystem(ParticleSystem particles, bool state)
    {
        // Play and Stop are issued only when the system's playing state differs from the one
        // requested.
        if (state && !particles.isPlaying)
        {
            particles.Play();
        }
        if (!state && particles.isPlaying)
        {
            particles.Stop();
        }
    }

    public void onTriggered(Vector3 position)
    {
        // Relaunches only while disabled. The start point is 30 units up, with x and z offsets
        // each in [0, 30).
        if (!enabled)
        {
            enabled = true;
            transform.position = m_Target + new Vector3((float)(30.0f * m_Random.NextDouble()), 30, (float)(30.0f * m_Random.NextDouble()));
        }
    }

    public override void reEnableBehaviours()
    {

    }

    public override void disableBehoaviors()
    {
        enabled = false;
        enableParticleSystem(m_SmokeTrail, false);
        enableParticleSystem(m_Fire, false);
        enableParticleSystem(m_Explosion, false);
        GetComponent<Renderer>().enabled = false;
    }
}
