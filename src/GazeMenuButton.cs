/*
 * Base for menu buttons that fire onMenuButtonActivated either on a pointer click or, when not
 * running on Daydream, after sustained gaze. onGaze adds twice the unscaled frame time and Update
 * subtracts it once, so staring builds about one second of charge per second. The button fires
 * once the charge passes two, then the charge resets. The button turns 180 degrees per second of
 * charge, making a full turn just as it fires. Pointer enter and exit start and stop a
 * PulsatingBehaviour if one is attached.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

public abstract class GazeMenuButton : GazeActivatedAbstractBehaviour,  IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    private float m_TimeSpentStaringAtThisButton = 0;
    private PulsatingBehaviour m_Pulsar;

    override public void onGaze()
    {
        if (!GazeActivator.runningOnDayDream())
        {
            m_TimeSpentStaringAtThisButton += Time.unscaledDeltaTime * 2f;
            if (m_TimeSpentStaringAtThisButton > 2f)
            {
                this.onMenuButtonActivated();
                m_TimeSpentStaringAtThisButton = 0f;
            }
        }
    }

    public abstract void onMenuButtonActivated();

    public void Start()
    {
        m_Pulsar = gameObject.GetComponent<PulsatingBehaviour>();
    }

    public void Update()
    {
        m_TimeSpentStaringAtThisButton -= Time.unscaledDeltaTime;
        if (m_TimeSpentStaringAtThisButton < 0f)
        {
            m_TimeSpentStaringAtThisButton = 0f;
            transform.localRotation = new Quaternion(0, 0, 0, 1);
        }
        else
        {
            transform.localEulerAngles = new Vector3(0f, 180f * m_TimeSpentStaringAtThisButton, 0f);
        }
    }

    // Object version

    public void OnPointerClick(PointerEventData eventData)
    {
        this.onMenuButtonActivated();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_Pulsar)
            m_Pulsar.disablePulseBehaviour();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_Pulsar)
            m_Pulsar.enabled = true;
    }


}
