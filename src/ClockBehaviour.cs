/*
 * Counts elapsed seconds while not paused and shows them on a TextMesh as mm:ss. The text is
 * rewritten only when the whole-second count changes. addTime lets other code push the clock
 * forward, and pause and activate stop and resume counting.
 */
using UnityEngine;

public class ClockBehaviour : MonoBehaviour {

    private float m_SecondsElapsed = 0f;
    private bool m_Paused = false;
    private long m_LastUpdate = -1;

    void Start()
    {
        
    }

    public float getSecondsElapsed()
    {
        return m_SecondsElapsed;
    }

	void Update () {
        if(!m_Paused)
        {
            m_SecondsElapsed += Time.deltaTime;
        }

        // The cast truncates, so 59.9 seconds still shows 00:59.
        long roundedSeconds = (long)m_SecondsElapsed;

        if(roundedSeconds != m_LastUpdate)
        {
            string timeString = formatTimeString(roundedSeconds);
            GetComponent<TextMesh>().text = timeString;
        }

        m_LastUpdate = roundedSeconds;
	}

    // this should be a pure function of the input so it can be unit tested
    public static string formatTimeString(long secondsToDisplay)
    {
        // For 125 seconds this gives 2 minutes and 5 seconds, shown as 02:05.
        long minutes = secondsToDisplay / 60;
        long seconds = secondsToDisplay % 60;

        string timeString = minutes.ToString("00") + ":" + seconds.ToString("00");
        return timeString;
    }

    public void addTime(float seconds)
    {
        m_SecondsElapsed += seconds;
    }

    public void pause()
    {
        m_Paused = true;
    }

    public void activate()
    {
        m_Paused = false;
    }
}
