/*
 * Tracks one destructible target made of ExplodeOnGroundBehaviour pieces that register themselves
 * with it, and decides when the whole target falls. Each piece reports its own loss through
 * childDestroyed. Once enough pieces are gone, destroyEverything reports the goal to GameStory,
 * brings down the remaining foundations and disables the DestroyWithParentBehaviour parts.
 * reccycleAndReenable restores every registered piece so a pooled instance can be used again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DestructableTargetClassifier : MonoBehaviour {

    public GameStory.Goals m_TypeOfTarget;

    private List<ExplodeOnGroundBehaviour> m_ActiveChildren = new List<ExplodeOnGroundBehaviour>();
    private HashSet<ExplodeOnGroundBehaviour> m_AllChildren = new HashSet<ExplodeOnGroundBehaviour>();
    /// <summary>
    /// Total piece count that the destruction threshold is based on; it is refreshed on each
    /// registration and on recycling.
    /// </summary>
    private float m_NumberOfChildren;
    private GameStory m_GameStory;
    private DestroyWithParentBehaviour[] m_ToBeDisabledWithParent;
    public float m_RequiredDestruction = .66f;

    public GameObject m_OriginalPrefab;

    private bool m_isStillStanding = true;

    // Use this for initialization
    void Start () {
        m_GameStory = GameStory.getGlobalInstance();
        m_ToBeDisabledWithParent = GetComponentsInChildren<DestroyWithParentBehaviour>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void registerChild(ExplodeOnGroundBehaviour child)
    {
        m_AllChildren.Add(child);
        m_ActiveChildren.Add(child);
        m_NumberOfChildren = m_ActiveChildren.Count;
    }


    public void childDestroyed(ExplodeOnGroundBehaviour child)
    {
        m_ActiveChildren.Remove(child);
        // The target falls once the remaining pieces are at or below this fraction of the total.
        // With 9 pieces and 0.66 the limit is 5.94, so it falls when the fourth piece is lost and
        // 5 remain.
        if (m_ActiveChildren.Count <= m_NumberOfChildren * m_RequiredDestruction)
        {
            destroyEverything();
        }
    }


    public void destroyEverything()
    {
        // The guard means pieces lost after the fall do not report the target to GameStory again.
        if (m_isStillStanding)
        {
            m_GameStory.ReportTargetDestroyed(m_TypeOfTarget);
        }
        m_isStillStanding = false;
        // destroyFoundations only schedules a delayed destruction, so this list is not changed
        // while the loop runs.
        foreach (ExplodeOnGroundBehaviour child in m_ActiveChildren)
        {
            child.destroyFoundations();
        }

        foreach(DestroyWithParentBehaviour child in m_ToBeDisabledWithParent)
        {
            child.disable();
        }
    }

    public void reccycleAndReenable()
    {
        m_isStillStanding = true;
        m_ActiveChildren.Clear();
        foreach (ExplodeOnGroundBehaviour child in m_AllChildren)
        {
            m_ActiveChildren.Add(child);
            child.reinstateThisAsset();
        }
        m_NumberOfChildren = m_ActiveChildren.Count;

        foreach (DestroyWithParentBehaviour child in m_ToBeDisabledWithParent)
        {
            child.enable();
        }
    }

    internal bool isStillStanding()
    {
        return m_isStillStanding;
    }
}
