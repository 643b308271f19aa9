/*
 * Slides the object between its starting local position and that position plus m_DisplaceBy,
 * according to the flag set by SetIsLowered. Each way takes one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class LowerWhenDisabledBehaviour : MonoBehaviour {

    private Vector3 m_OriginalPosition;
    public Vector3 m_DisplaceBy;

    private bool m_IsLowered = false;
    private float m_LoweringProcess = 0;

	// Use this for initialization
	void Start () {
        m_OriginalPosition = transform.localPosition; 
	}
	
	// Update is called once per frame
	void Update () {

        if(m_IsLowered)
        {
            m_LoweringProcess += Time.deltaTime;
        }
        else
        {
            m_LoweringProcess -= Time.deltaTime;
        }

        // The clamp keeps the offset between the two end points. Halfway through, the object sits
        // at half of m_DisplaceBy.
        m_LoweringProcess = Mathf.Max(0f, Mathf.Min(1f, m_LoweringProcess));

        this.transform.localPosition = m_OriginalPosition + m_LoweringProcess * m_DisplaceBy;
       
	}

    public void SetIsLowered(bool isLowered)
    {

        m_IsLowered = isLowered;
    }
}
