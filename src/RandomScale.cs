/*
 * Shrinks the object once at start by a random fraction of up to m_Variation. For example, 0.2
 * gives a factor between 0.8 and 1.
 */
using UnityEngine;
using System;

public class RandomScale : MonoBehaviour {
    public float m_Variation;

    private void Start()
    {
        transform.localScale *= 1 - UnityEngine.Random.value * m_Variation;
    }

    private void Update()
    {

    }
}
