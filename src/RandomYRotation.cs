/*
 * Turns the object once at start to a random yaw between 0 and 360 degrees.
 */
using UnityEngine;
using System;

public class RandomYRotation : MonoBehaviour {

    private void Start()
    {
        transform.Rotate(0, UnityEngine.Random.value * 360, 0);
    }

    private void Update()
    {

    }
}
