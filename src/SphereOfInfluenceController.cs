using UnityEngine;

/// <summary>
/// A part of the scenery that a PortalInfluence switches on when the rider is in its area and off
/// when not.
/// </summary>
public abstract class SphereOfInfluenceController : MonoBehaviour
{
    public abstract void reEnableBehaviours();

    public abstract void disableBehoaviors();
}
