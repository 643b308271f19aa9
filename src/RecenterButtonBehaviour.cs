/*
 * A gaze button that calibrates and recenters the snowmobile view; its calibration message also
 * marks the menu state. Start shows the message, except on Daydream, where it hides the message
 * and activates the button automatically after three seconds. The first activation while the
 * message shows runs the calibration steps. Every activation resets head rotation and flashes
 * black. Each frame, the snowmobile may turn only while the message is hidden.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;


/// 
/// Also takes care of hiding and showing the menu
///
public class RecenterButtonBehaviour : GazeMenuButton
{
    public GameObject m_CalibrationMessage;
    public GameObject m_SnowMobile;
    public GameObject m_PointerToStartButton;
    public GameObject m_StartButton;

    public void Start()
    {
        // base.Start picks up the pulse component that the pointer handlers use.
        base.Start();
        m_CalibrationMessage.active = true;
        m_PointerToStartButton.SetActive(false);

        if (!GazeActivator.runningOnDayDream())
        {
            return;
        }

        m_CalibrationMessage.active = false;
        m_PointerToStartButton.SetActive(true);

        StartCoroutine(delayedDaydreamActivation());

    }

    IEnumerator delayedDaydreamActivation()
    {
        Debug.Log("Waiting for princess to be rescued...");
        // Uses scaled time since the scene loaded, so it waits for three seconds of game time.
        yield return new WaitUntil(() => Time.timeSinceLevelLoad > 3f);
        // Start has already hidden the message on Daydream, so onMenuButtonActivated would skip
        // firstActivation; it has to be called here directly.
        firstActivation();
        this.onMenuButtonActivated();
        Debug.Log("auto activation fired");
    }

    public void Update()
    {
        // base.Update keeps the gaze charge draining and the turning feedback running.
        base.Update();

        bool shouldBeMoving = !m_CalibrationMessage.active;
        m_SnowMobile.GetComponent<SnowMobileBehaviour>().allowVehicleToTurn(shouldBeMoving);
    }

    override public void onMenuButtonActivated()
    {
        if (m_CalibrationMessage.active)
        {
            firstActivation();
        }

        m_SnowMobile.GetComponent<SnowMobileBehaviour>().resetHeadRotation();
        m_SnowMobile.GetComponent<SnowMobileBehaviour>().flashAColorOnTheScreen(1f, Color.black, true);
    }

    /// <summary>
    /// Hides the message, shows the pointer to the start button, pulls the start button back out
    /// and tells the snowmobile calibration is done.
    /// </summary>
    private void firstActivation()
    {
        m_CalibrationMessage.active = false;

        m_PointerToStartButton.SetActive(true);
        m_StartButton.GetComponent<StartButtonBehaviour>().pullButtonBackOut();

        m_SnowMobile.GetComponent<SnowMobileBehaviour>().calibrationComplete();
    }

    public bool menuIsActive()
    {
        return m_CalibrationMessage.active;
    }

}
