using UnityEngine;

/// <summary>
/// Something a ColliderTrigger sets off; position is where the triggering object was.
/// </summary>
public interface ITriggerable
{
    void onTriggered(Vector3 position);
}
