/*
 * Swaps the object's renderer material to the lit material when triggered. The renderer and its
 * starting material are cached on enable.
 */
using UnityEngine;

public class LightBehaviour : TriggerableBehaviour
{

    public Material m_LightingOnMaterial;
    private Material m_LightOffMaterial;
    private Renderer m_Renderer;

    private void OnEnable()
    {
        m_Renderer = GetComponent<Renderer>();
        m_LightOffMaterial = m_Renderer.material;
    }

    void Update()
    {

    }

    public override void trigger()
    {
        m_Renderer.material = m_LightingOnMaterial;
    }
}
