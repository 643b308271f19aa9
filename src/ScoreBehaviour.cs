/*
 * Shows the score and the remaining-target count on text meshes, and shows the end-of-level
 * summary while pausing the bulldozer.
 */
using System;
using UnityEngine;

public class ScoreBehaviour : MonoBehaviour
{    
    float m_Score = 0;
    public TextMesh m_ScoreDisplay;
    public TextMesh m_DamageDisplay;
    public SnowMobileBehaviour m_Bulldozer;
    public TextMesh m_EndOfLevelText;
    public LowerWhenDisabledBehaviour m_StatsDisplay;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void increment(float ammount)
    {
        // Only negative amounts change the score. The display shows it truncated to a whole number
        // with a "$" suffix.
        if (ammount <0)
        {
            m_Score += ammount;
            int intScore = (int)m_Score;
            m_ScoreDisplay.text = intScore + "$";
        }
    }

    public void reportTargetsLeft(int targetsLeft)
    {

        m_DamageDisplay.text = targetsLeft.ToString();
        // The stats display is lowered once no targets remain.
        m_StatsDisplay.SetIsLowered(targetsLeft <= 0);
    }

    public void reportEndOfLevel()
    {
        m_Bulldozer.pauseGame();
        m_EndOfLevelText.gameObject.SetActive(true);
        m_EndOfLevelText.text = "Level Complete:\nCollateral Damage: $" + Math.Abs(m_Score);
    }
}
