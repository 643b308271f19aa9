/*
 * Walks this object through a list of target objects at constant speed, staying at its own height
 * and turning smoothly toward the next target. In play mode the walk can wait for a trigger, and
 * the sphere-of-influence hooks pause or resume it. Under ExecuteInEditMode, edit mode only draws
 * the red path between targets. A cyclic path loops back to the first target; otherwise the object
 * stays at the last one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MoveThroughTargetList : SphereOfInfluenceController, ITriggerable
{
    /// <summary>
    /// Index of the target currently steered toward. m_Targets must not be empty while playing, or
    /// the lookup throws.
    /// </summary>
    private int currentTargetIndex = 0;
    public List<GameObject> m_Targets = new List<GameObject>();
    public float m_Speed = 1.0f;
    public float m_turningSpeed = 30.0f;
    public bool m_CyclicMovement = true;
    private bool m_Enabled = true;
    public bool m_RequiresTrigger;

    void Start()
    {
        // Only play mode waits for a trigger, so the edit-mode path drawing stays on.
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

                // The target's height is replaced with our own, so movement is purely horizontal.
                targetPosition = new Vector3(targetPosition.x, transform.position.y, targetPosition.z);
                float distanceToMove = m_Speed * Time.deltaTime;
                Vector3 distanceToTarget = (targetPosition - transform.position);
                // Clamps the move to this frame's allowance: speed 1 at deltaTime 0.02 allows
                // 0.02, so a target 5 units away is approached 0.02 per frame.
                if (distanceToTarget.magnitude > distanceToMove)
                {
                    distanceToTarget = distanceToTarget.normalized * distanceToMove;
                }
                transform.position += distanceToTarget;
                if (targetPosition != transform.position)
                {
                    Quaternion rotationB = Quaternion.LookRotation(targetPosition - transform.position);
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotationB, Time.deltaTime * m_turningSpeed);
                }
                // A clamped step always equals the allowance, so a step below half of it means the
                // target was already nearly reached. For example, 0.005 remaining against 0.02
                // advances the index.
                if (distanceToTarget.magnitude < distanceToMove / 2)
                {
                    currentTargetIndex++;
                    if (currentTargetIndex >= m_Targets.Count)
                    {
                        if (m_CyclicMovement)
                        {
                            currentTargetIndex = 0;
                        } else
                        {
                            // Holding the last index makes the object settle there. Movement stays
                            // enabled but has nowhere further to go.
                            currentTargetIndex = m_Targets.Count - 1;
                        }
                    }
                }
            }
            // Non-cyclic paths skip the closing segment from the last target back to the first.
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
        // Trigger-gated movers stay paused until onTriggered is called again.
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
