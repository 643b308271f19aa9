/*
 * SelectionBase makes a click on any child in the Scene view select this object instead.
 */
using UnityEngine;

[SelectionBase]
public class SelectionBaseObject : MonoBehaviour
{

    private void Start ()
    {

    }

    private void Update ()
    {

    }
}
