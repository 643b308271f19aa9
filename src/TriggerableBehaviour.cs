using UnityEngine;

/// <summary>
/// A behaviour that a ColliderTrigger sets off through trigger().
/// </summary>
public abstract class TriggerableBehaviour : MonoBehaviour, ITriggerable
{
    public abstract void trigger();

    public void onTriggered(Vector3 position)
    {
        trigger();
    }
}
