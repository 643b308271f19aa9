/*
 * Each frame, turns this object toward the nearest still-standing target in the list GameStory
 * passes through pointTo, and resets its local rotation when no such target exists.
 */
using System.Collections.Generic;
using UnityEngine;


public class DestructionPointerBehaviour : MonoBehaviour
{
    private List<DestructableTargetClassifier> m_Targets;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        DestructableTargetClassifier closestTarget = GetClosestTarget(m_Targets);
        if (closestTarget != null)
        {
            // The target's height is replaced by our own, so the pointer turns only about the
            // vertical axis and never tilts.
            Vector3 closestTargetPosition = new Vector3(
                closestTarget.transform.position.x,
                this.transform.position.y,
                closestTarget.transform.position.z);
            this.transform.LookAt(closestTargetPosition);
        }
        else
        {
            transform.localRotation = Quaternion.identity;
        }

    }

    internal void pointTo(List<DestructableTargetClassifier> targets)
    {
        m_Targets = targets;
    }


    private DestructableTargetClassifier GetClosestTarget(List<DestructableTargetClassifier> enemies)
    {
        if (enemies == null)
        {
            return null;
        }

        DestructableTargetClassifier closestEnemy = null;
        float closestDistance = Mathf.Infinity;
        Vector3 ourPosition = this.transform.position;
        foreach (DestructableTargetClassifier enemy in enemies)
        {
            // The list is a snapshot, so entries destroyed since then (Unity's null check) or
            // already fallen are skipped. Ties keep the earlier entry because the comparison is
            // strict.
            if (enemy && enemy.isStillStanding())
            {
                float distance = Vector3.Distance(enemy.transform.position, ourPosition);
                if (distance < closestDistance)
                {
                    closestEnemy = enemy;
                    closestDistance = distance;
                }
            }
        }
        return closestEnemy;
    }
}
