/*
 * Plays background music and can switch clips, remembering by clip name where each one stopped.
 * Returning to a clip resumes it from that point. A resumed clip restarts silent, and Update
 * raises the volume back to the level read in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicPlayerBehaviour : MonoBehaviour {
    private AudioSource m_AudioSource;
    public AudioClip m_TestClip;
    public AudioClip m_OriginalClip;
    private int oneshot;
    private float m_VolumeAtStartup;
    /// <summary>
    /// Keyed by clip name, so two clips with the same name share one saved position.
    /// </summary>
    private Dictionary<string, float> m_PlaybackPositions = new Dictionary<string, float>();

    public void Awake()
    {
        m_AudioSource = GetComponent<AudioSource>();
        m_OriginalClip = m_AudioSource.clip;
        m_VolumeAtStartup = m_AudioSource.volume;
    }

    void Update () {
        // Volume rises by one fifth per second and never above the startup level. From 0 with a
        // startup volume of 1.0, it takes 5 seconds.
        m_AudioSource.volume = Mathf.Min(m_VolumeAtStartup, m_AudioSource.volume + Time.deltaTime / 5.0f);
    }

    private void testSoundSwitch()
    {
        // Uses oneshot as a step counter so each timed switch happens once, with each branch
        // raising the counter as it fires.
        if (oneshot == 0 && Time.time > 10)
        {
            oneshot++;
            switchMusic (m_TestClip);
        }
        if(oneshot == 1 && Time.time > 20) {
            oneshot++;
            switchMusic (m_OriginalClip);
        }
        if (oneshot == 3 && Time.time > 30)
        {
            oneshot++;
            switchMusic(m_TestClip);

        }
    }

    public void switchMusic(AudioClip newMusic)
    {
        string currentClip = m_AudioSource.clip.name;
        string newClip = newMusic.name;
        // Asking for the clip that is already playing, by name, changes nothing.
        if (!newClip.Equals(currentClip))
        {
            m_PlaybackPositions[currentClip] = m_AudioSource.time;
            m_AudioSource.Stop();
            m_AudioSource.clip = newMusic;
            if (m_PlaybackPositions.ContainsKey(newClip))
            {
                m_AudioSource.time = m_PlaybackPositions[newClip];
                // Only resumed clips fade in; a clip heard for the first time starts at the
                // current volume.
                m_AudioSource.volume = 0.0f;
            }
            else
            {
                m_AudioSource.time = 0.0f;
            }
            m_AudioSource.Play();
        }
    }
}
