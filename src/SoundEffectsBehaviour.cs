using UnityEngine;

public class SoundEffectsBehaviour : MonoBehaviour
{
    public AudioClip m_BonusSound;
    public AudioClip m_CollisionSound;
    public AudioClip m_PortalSound;

    /// <summary>
    /// Plays the clip once on this object's AudioSource.
    /// </summary>
    public void playSound(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
