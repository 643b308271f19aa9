/*
 * Keeps a menu of gaze buttons facing the camera's horizontal heading. The buttons fade in as the
 * viewer looks up and are hidden when fully transparent. Gazing at the menu pauses the game with
 * timeScale 0. Update clears the pause flag every frame and sets timeScale back to 1 on any frame
 * not preceded by a gaze, so the pause lasts only while gaze keeps arriving.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverheadMenuBehaviour : GazeActivatedAbstractBehaviour {
	
	public Camera m_ParentCamera;
	public List<Renderer> m_menuButtonRenderers = new List<Renderer>();
	private bool isPaused;
	private float MenuVisbilityAngle = 0.30f;

	void Start () {
		// GetComponentsInChildren also returns components on this object, so the menu's own
		// renderer is collected if it has one.
		GazeActivatedAbstractBehaviour[] buttons = GetComponentsInChildren<GazeActivatedAbstractBehaviour> ();
		foreach (var button in buttons) {
			Renderer renderer = button.GetComponent<Renderer> ();
			if (renderer != null) {
				m_menuButtonRenderers.Add (button.GetComponent<Renderer> ());
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		float cameraOrientationY = m_ParentCamera.transform.localRotation.y;
		Vector3 cameraOrr =m_ParentCamera.transform.forward;
		Vector3 cameraOmitYOrr = new Vector3(cameraOrr.x, 0, cameraOrr.z);

		// The menu only re-aims while the view points below y 0.30, so it holds still once the
		// viewer looks up at it.
		if (cameraOrr.y < MenuVisbilityAngle) {
			transform.LookAt (transform.position + cameraOmitYOrr);
		}

		// Fades from 0 at forward y 0.21 to 1 at y 0.36. For example, y 0.3 gives 2 * (-0.7 + 1) =
		// 0.6.
		float transparency = 2* (-0.7f + cameraOrr.y / MenuVisbilityAngle);
		// Compares the raw quaternion y component with PI / 4. Above that, each extra unit adds 20
		// to the opacity.
		if (Mathf.Abs(cameraOrientationY) > Mathf.PI / 4) {
			transparency += (Mathf.Abs (cameraOrientationY) - Mathf.PI / 4) * 20;
		}

        transparency = Mathf.Max (0, Mathf.Min (1, transparency));
		foreach (var isotype in m_menuButtonRenderers) {
			if (transparency > 0) {
				Color currentColor = isotype.material.color;
				currentColor.a = transparency;
				isotype.material.color = currentColor;
				isotype.enabled = true;
			} else {
				isotype.enabled = false;
			}
		}

		if (!isPaused) {
			Time.timeScale = 1;
		}
		isPaused = false;
	}

	public override void onGaze ()
	{
		isPaused = true;
		Time.timeScale = 0;
	}
}
