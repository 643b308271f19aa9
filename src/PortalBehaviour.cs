using UnityEngine;

/// <summary>
/// Marks a portal and holds the spout the rider is sent to.
/// </summary>
public class PortalBehaviour : MonoBehaviour
{

    public GameObject m_PortalSpout;
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
