using UnityEngine;

/** 
 * This class gets called every frame that the user looks at an object
 */ 
public abstract class GazeActivatedAbstractBehaviour : MonoBehaviour
{
    /// <summary>
    /// GazeMenuButton builds click and dwell-to-activate handling on this callback.
    /// </summary>
    public abstract void onGaze();

	void Start () {
	    
	}
	
	void Update () {
	
	}
}
