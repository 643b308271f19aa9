/*
 * Pushes a Rigidbody toward the target object while the game plays. Each frame it adds force along
 * the direction to the target until the body's speed reaches m_Speed. Once the body comes within
 * two units of the target, it snaps back to the pose recorded in Awake. The two overrides switch
 * this driving on or off, and both return the body to its start.
 */
using UnityEngine;


[ExecuteInEditMode]
public class AccelerateOnEnterTrigger : SphereOfInfluenceController
{
    private Rigidbody m_RigidBody;
    public GameObject target;

    private Vector3 m_StartingPosition;
    private Quaternion m_StartingRotation;

    private bool m_Enabled = true;

    public float m_Speed = 50f;
    public float m_Acceleration = 10f;

    void Awake()
    {
        m_RigidBody = GetComponent<Rigidbody>();
        m_StartingPosition = transform.position;
        m_StartingRotation = transform.rotation;
    }

    void Update()
    {
        if (Application.isPlaying && m_Enabled)
        {
            
            Vector3 dir = (target.transform.position - this.transform.position).normalized;

            // accelerate if the ball is going too slow
            if (m_RigidBody.velocity.magnitude < m_Speed)
            {
                // Multiplying by mass makes the push give the same velocity change whatever the
                // body weighs.
                m_RigidBody.AddForce(dir * m_Acceleration * 100f * m_RigidBody.mass * Time.deltaTime);
            }

            // teleport if the ball makes it to the end
            float dist = (transform.position - target.transform.position).magnitude;

            // Reaching the target sends the body back to its start, so the run repeats as a loop.
            if (dist <= 2f)
            {
                resetToStartingPosition();
            }
        }

        // This sits outside the isPlaying check, so with ExecuteInEditMode the red line to the
        // target also shows while editing.
        Debug.DrawLine(transform.position, target.transform.position, Color.red);
    }

    private void resetToStartingPosition()
    {
        m_RigidBody.MovePosition(m_StartingPosition);
        m_RigidBody.MoveRotation(m_StartingRotation);
    }

    public override void reEnableBehaviours()
    {
        m_Enabled = true;

        resetToStartingPosition();
    }

    public override void disableBehoaviors()
    {
        m_Enabled = false;

        resetToStartingPosition();
    }

}
