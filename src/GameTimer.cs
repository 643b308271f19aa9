/*
 * Tracks progress through a fixed duration from the moment of construction, on either scaled or
 * unscaled game time.
 */
using UnityEngine;

public class GameTimer
{

    private float m_Start;
    private float m_Duration;
    private bool m_UseUnscaledTime = false;

    public GameTimer(float duration, bool useUnscaledTime = false)
    {
        m_UseUnscaledTime = useUnscaledTime;
        m_Start = timerTime();
        m_Duration = duration;
    }

    private float timerTime()
    {
        return m_UseUnscaledTime ? Time.unscaledTime : Time.time;
    }

    public float getProgress()
    {
        // A zero duration counts as already complete, which also avoids dividing by zero.
        if (m_Duration == 0)
        {
            return 1f;
        }

        float progress = getTimeElapsed() / m_Duration;
        if (progress > 1f)
        {
            return 1f;
        }
        return progress;
    }

    private float getTimeElapsed()
    {
        return timerTime() - m_Start;
    }

    public bool isInProgress()
    {
        // This is true from construction until the duration has passed, inclusive at both ends.
        return timerTime() >= m_Start && timerTime() <= (m_Start + m_Duration);
    }
}
