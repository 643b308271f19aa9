/*
 * Writes the smoothed frame rate to a TextMesh every frame, truncated to a whole number.
 */
using UnityEngine;

public class FpsBehaviour : MonoBehaviour
{
    public TextMesh m_TextMesh;

    void Start()
    {

    }

    void Update()
    {
        m_TextMesh.text = (int)(10f / Time.smoothDeltaTime) / 10 + " FPS";
    }
}
