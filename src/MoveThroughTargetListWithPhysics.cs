/*
 * Drives a Rigidbody through a list of targets. While the body's speed is below a cap, it pushes
 * horizontally toward the current target, and it turns the transform toward that target. At start
 * each instance lowers its cap by a random amount. Movement can wait for a trigger, and the
 * sphere-of-influence hooks pause and resume it. Edit mode only draws the red path. A non-cyclic
 * path switches movement off on reaching the last target.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MoveThroughTargetListWithPhysics : SphereOfInfluenceController, ITriggerable
{
    public float m_RandomSpeedVariation;
    private int currentTargetIndex = 0;
    public List<GameObject> m_Targets = new List<GameObject>();
    public float m_Speed = 1.0f;
    public float m_turningSpeed = 30.0f;
    public bool m_CyclicMovement = true;
    private bool m_Enabled = true;
    public bool m_RequiresTrigger;
    private Rigidbody m_RigidBody;

    void Start()
    {
        if (Application.isPlaying)
        {
            // Range returns a value from 0 to m_RandomSpeedVariation, so a variation of 0.3 turns
            // a cap of 1.0 into something between 0.7 and 1.0.
            m_Speed -= UnityEngine.Random.Range(0, m_RandomSpeedVariation);
        }
        m_RigidBody = GetComponent<Rigidbody>();
        if (Application.isPlaying && m_RequiresTrigger)
        {
            m_Enabled = false;
        }
    }

    void Update()
    {
        if (m_Enabled)
        {
            if (Application.isPlaying)
            {
                var targetPosition = m_Targets[currentTargetIndex].transform.position;
                Vector3 distanceToTarget = (targetPosition - transform.position);
                // Dropping the vertical part keeps the push horizontal and makes the arrival test
                // ignore height.
                distanceToTarget = new Vector3(distanceToTarget.x, 0, distanceToTarget.z);
                if (m_RigidBody.velocity.magnitude < m_Speed)
                {
                    // Scaling by mass gives every body the same acceleration. Force is only added
                    // while speed is under the cap, so the cap is not a hard clamp.
                    m_RigidBody.AddForce(m_RigidBody.mass * 1000 * distanceToTarget.normalized * Time.deltaTime);
                }
                if (targetPosition != transform.position)
                {
                    // Unlike the push, the facing uses the full offset including height, so the
                    // object can pitch toward targets above or below it.
                    Quaternion rotationB = Quaternion.LookRotation(targetPosition - transform.position);
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotationB, Time.deltaTime * m_turningSpeed);
                }
                Debug.DrawRay(transform.position, distanceToTarget, Color.yellow);
                // Arrival means the horizontal distance is under 0.1 units.
                if (distanceToTarget.magnitude < 0.1)
                {
                    currentTargetIndex++;
                    if (currentTargetIndex >= m_Targets.Count)
                    {
                        if (m_CyclicMovement)
                        {
                            currentTargetIndex = 0;
                        } else
                        {
                            currentTargetIndex = m_Targets.Count - 1;
                            // Stops at the end of a non-cyclic path. If reEnableBehaviours runs
                            // later on a mover that doesn't need a trigger, it will push toward
                            // the last target again.
                            m_Enabled = false;
                        }
                        // Velocity is halved only when the index runs past the end of the list,
                        // whether the path loops or stops.
                        m_RigidBody.velocity = m_RigidBody.velocity / 2;
                    }
                }
            }
            for (int index = 0; index < m_Targets.Count - (m_CyclicMovement ? 0 : 1); index++)
            {
                Vector3 currentPoint = m_Targets[index].transform.position + Vector3.up * 0.1f;
                Vector3 nextPoint = m_Targets[(index + 1) % m_Targets.Count].transform.position + Vector3.up * 0.1f;
                Debug.DrawLine(currentPoint, nextPoint, Color.red);
            }
        }
    }

    public void onTriggered(Vector3 position)
    {
        Debug.Log("Movement Triggered For: " + name);
        m_Enabled = true;
    }

    public override void reEnableBehaviours()
    {
        if (!m_RequiresTrigger)
        {
            m_Enabled = true;
        }
    }

    public override void disableBehoaviors()
    {
        m_Enabled = false;
    }
}
