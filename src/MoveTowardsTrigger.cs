using UnityEngine;

/// <summary>
/// Sits on an object tagged "EnemyTrigger"; once the player enters it, the object chases the
/// player at m_Speed units a second.
/// </summary>
public class MoveTowardsTrigger : MonoBehaviour
{
    public float m_Speed = 1f;
    private GameObject m_Player;

    void Update()
    {
        if (m_Player)
        {
            Vector3 offset = m_Player.transform.position - transform.position;
            transform.position += offset.normalized * Mathf.Min(offset.magnitude, m_Speed * Time.deltaTime);
        }
    }

    public void onPlayerEnteredTrigger(GameObject player)
    {
        m_Player = player;
    }
}
