using System;
using UnityEngine;

public class EnableRandomChildBehaviour : MonoBehaviour
{
    public GameObject[] m_EnableOneOfThese;

    // Use this for initialization
    void Start()
    {
        // Random.Range with int bounds excludes the upper bound, so exactly one entry stays
        // active; with an empty array none do.
        int randomIndex = UnityEngine.Random.Range(0, m_EnableOneOfThese.Length);
        for (int i = 0; i < m_EnableOneOfThese.Length; i++)
        {
            m_EnableOneOfThese[i].SetActive(i == randomIndex);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
