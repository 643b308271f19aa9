/*
 * Each frame the user gazes at it, this resets the snowmobile's head rotation and pauses the game.
 */
using UnityEngine;

public class ResetViewButtonBehaviour : GazeActivatedAbstractBehaviour
{
    public GameObject m_SnowMobile;

    override public void onGaze()
    {
        m_SnowMobile.GetComponent<SnowMobileBehaviour>().resetHeadRotation();
        m_SnowMobile.GetComponent<SnowMobileBehaviour>().pauseGame();
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
