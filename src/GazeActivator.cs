/*
 * Each frame, casts a ray along the camera's forward direction and calls onGaze on every hit
 * tagged GazeActivated. It then places a gaze indicator just short of the nearest solid or
 * gaze-activated hit, at most 3 units away. The static helpers detect a Daydream device by its
 * model name and quit the app in the way that fits that device.
 */
using System;
using UnityEngine;
using UnityEngine.XR;


public class GazeActivator : MonoBehaviour
{
    public Camera m_ParentCamera;
    public GameObject m_GazePointerIndicator;

    // Use this for initialization
    void Start()
    {
        if (!m_ParentCamera)
        {
            m_ParentCamera = Camera.main;
        }
        Debug.Log("VR model" + XRDevice.model.ToLower());
    }

    // Update is called once per frame
    void Update()
    {
        float gazeMaxDistance = 3;
        Ray cameraRay = new Ray(m_ParentCamera.transform.position, m_ParentCamera.transform.forward);
        RaycastHit[] hits = Physics.RaycastAll(cameraRay);
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.gameObject.CompareTag("GazeActivated"))
            {
                hit.collider.gameObject.GetComponent<GazeActivatedAbstractBehaviour>().onGaze();
            }
            // RaycastAll returns hits in no set order and has no length limit, so the distance is
            // lowered to 90% of any closer hit. A hit at 2 gives 1.8, and a later hit at 1.9
            // leaves it at 1.8.
            if (hit.collider.gameObject.CompareTag("GazeActivated") || !hit.collider.isTrigger)
            {
                float gazeDistance = (m_ParentCamera.transform.position - hit.point).magnitude;
                if (gazeMaxDistance > gazeDistance)
                {
                    gazeMaxDistance = gazeDistance * 0.9f;
                }
            }
        }
        m_GazePointerIndicator.transform.position = m_ParentCamera.transform.forward * gazeMaxDistance + m_ParentCamera.transform.position;
    }

    public static bool runningOnDayDream()
    {
        string deviceModel = XRDevice.model.ToLower();
        return deviceModel.Contains("day") && deviceModel.Contains("dream");
    }

    public static void quitTheAppProperly()
    {
        if (runningOnDayDream())
        {
            GvrDaydreamApi.LaunchVrHome();
        }
        else
        {
            Application.Quit();
        }
    }
}
