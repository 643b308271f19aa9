/*
 * Spawns one pooled target instance under this spawner at a random moment after start, but only if
 * the story's current goal is in m_SpawnOnlyForTheseGoals; an empty array allows every goal.
 * Instances come from a static pool keyed by original prefab and shared by every spawner. A new
 * instance records its prefab on its DestructableTargetClassifier, so that OnDestroy can later
 * return it to the right pool list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntitySpawnerBehaviour : MonoBehaviour
{
    public GameObject m_PrefabToSpawn;
    public bool m_SleepPhysicsOnStart;
    private GameTimer m_Timer;
    GameObject m_Spawned;
    public GameStory.Goals[] m_SpawnOnlyForTheseGoals;
    static Dictionary<GameObject, List<GameObject>> m_ReusableInstances = new Dictionary<GameObject, List<GameObject>>();

    // Use this for initialization
    void Start () {
        if (!SpawnInThisPartOfTheStory())
        {
            // This removes only this component. m_Spawned is still null here, so OnDestroy
            // recycles nothing.
            Destroy(this);
        }
        else
        {
            m_Timer = new GameTimer(UnityEngine.Random.Range(0f, 3f), false);
        }
    }


    private void doSpawn()
    {
        // The instance stays inactive while it is reparented and placed. Its rigidbodies are
        // gathered with includeInactive set to true so they are found while it is disabled.
        m_Spawned = createOrRecycleInstance(m_PrefabToSpawn);
        m_Spawned.SetActive(false);
        Rigidbody[] rigidbodies = m_Spawned.GetComponentsInChildren<Rigidbody>(true);
        m_Spawned.transform.parent = gameObject.transform;
        m_Spawned.transform.localPosition = new Vector3(0, 0, 0);
        gameObject.transform.position = gameObject.transform.position + new Vector3(0, 0.005f, 0);
        m_Spawned.transform.rotation = gameObject.transform.rotation;
        m_Spawned.SetActive(true);
        // Clears motion left over from a recycled instance's earlier use before physics resumes on
        // it.
        foreach (Rigidbody body in rigidbodies)
        {

            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            if (m_SleepPhysicsOnStart)
            {
                body.Sleep();
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (m_Timer != null && !m_Timer.isInProgress())
        {
            // Clearing the timer first means the spawn happens only once.
            m_Timer = null;
            doSpawn();
        }
    }

    private bool SpawnInThisPartOfTheStory()
    {
        if (m_SpawnOnlyForTheseGoals.Length == 0)
        {
            return true;
        }
        else
        {
            GameStory.Goals goal = GameStory.getGlobalInstance().getCurrentGoal();
            foreach (GameStory.Goals allowedGoal in m_SpawnOnlyForTheseGoals)
            {
                if (allowedGoal == goal)
                {
                    return true;
                }
            }
            return false;
        }
    }

    GameObject createOrRecycleInstance(GameObject prefab)
    {
        GameObject spawned;
        if (m_ReusableInstances.ContainsKey(prefab) && m_ReusableInstances[prefab].Count > 0)
        {
            // Takes the most recently returned instance (last in, first out). A list that becomes
            // empty is removed from the dictionary.
            List<GameObject> recycleBin = m_ReusableInstances[prefab];
            int lastIndex = recycleBin.Count - 1;
            spawned = recycleBin[lastIndex];
            recycleBin.RemoveAt(lastIndex);
            if (recycleBin.Count < 1)
            {
                m_ReusableInstances.Remove(prefab);
            }
            DestructableTargetClassifier destructable = spawned.GetComponent<DestructableTargetClassifier>();
            destructable.reccycleAndReenable();
            Debug.Log("recycled: " + prefab.name);
        }
        else
        {
            spawned = Instantiate(prefab);
            DestructableTargetClassifier destructable = spawned.GetComponent<DestructableTargetClassifier>();
            if (!destructable)
            {
                // Every spawned prefab must carry a DestructableTargetClassifier on its root,
                // because recycling depends on the m_OriginalPrefab stored there.
                throw new Exception("no destructable in: " + prefab.name);
            }
            destructable.m_OriginalPrefab = prefab;
            Debug.Log("spawned: " + prefab.name);
        }
        return spawned;
    }

    public void sendToRecycleBin(GameObject toRecycle)
    {
        GameObject originalPrefab = toRecycle.GetComponent<DestructableTargetClassifier>().m_OriginalPrefab;
        if (!m_ReusableInstances.ContainsKey(originalPrefab))
        {
            m_ReusableInstances[originalPrefab] = new List<GameObject>();
        }
        m_ReusableInstances[originalPrefab].Add(toRecycle);
        // The instance is hidden and, when a level generator exists, moved under its object until
        // createOrRecycleInstance asks for the same prefab again.
        toRecycle.SetActive(false);
        GameObject parentForInactiveHouses = LevelGeneratorBehaviour.getGlobalInstance();
        if (parentForInactiveHouses)
        {
            toRecycle.transform.parent = parentForInactiveHouses.transform;
        }
    }

    private void OnDestroy()
    {
        if (m_Spawned)
        {
            sendToRecycleBin(m_Spawned);
        }
    }
}
