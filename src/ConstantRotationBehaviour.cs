/*
 * Spins the object each frame by m_Rotation, read as Euler degrees per second.
 */
using UnityEngine;

public class ConstantRotationBehaviour : MonoBehaviour
{
    public Vector3 m_Rotation = new Vector3();

    void Start()
    {

    }

    void Update()
    {
        transform.Rotate(m_Rotation * Time.deltaTime);
    }
}
