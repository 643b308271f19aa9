/*
 * Defines a sphere of radius m_Radius around this object. Enabling resumes every
 * SphereOfInfluenceController inside it and, when set, switches the music player's clip and the
 * scene skybox. Disabling only pauses the controllers inside. Membership is checked against each
 * controller's position at call time, so moved objects are judged where they are now.
 */
using UnityEngine;

public class PortalInfluence : MonoBehaviour {

    public float m_Radius = 100.0f;
    public AudioClip m_SwitchMusic;

    public Material m_SwitchSkybox;

    private MusicPlayerBehaviour m_MusicPlayer;

    private void Start()
    {
        // Stays null when the scene has no music player; the music switch checks for that.
        m_MusicPlayer = FindObjectOfType<MusicPlayerBehaviour>();
    }

    void Update () {

    }

    public void enableAllObjectsInfluencedByThePortal()
    {
        SphereOfInfluenceController[] eligibleForEnablingObjects = GameObject.FindObjectsOfType<SphereOfInfluenceController>();

        foreach (var influencable in eligibleForEnablingObjects)
        {
            if (isInfluenced(influencable.transform.position))
            {
                influencable.reEnableBehaviours();
            }
        }
        // Music and skybox are switched only on enable; disabling leaves both as they are.
        if (m_MusicPlayer != null && m_SwitchMusic != null)
        {
            m_MusicPlayer.switchMusic(m_SwitchMusic);

        }
        if (m_SwitchSkybox != null)
        {
            RenderSettings.skybox = m_SwitchSkybox;
        }
    }

    public void disableAllObjectsInfluencedByThePortal()
    {
        SphereOfInfluenceController[] eligibleForDisablingObjects = GameObject.FindObjectsOfType<SphereOfInfluenceController>();

        foreach (var influencable in eligibleForDisablingObjects)
        {
            if (isInfluenced(influencable.transform.position))
            {
                influencable.disableBehoaviors();
            }
        }
    }

    /// <summary>
    /// The boundary is inclusive: with radius 100, an object exactly 100 units away counts as
    /// influenced.
    /// </summary>
    public bool isInfluenced (Vector3 position)
    {
        float distance = (position - transform.position).magnitude;
        bool isInInfluenceRange = distance <= m_Radius;
        return isInInfluenceRange;
    }
}
