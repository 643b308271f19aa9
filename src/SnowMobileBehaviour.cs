/*
 * Controls the player's snowmobile. Steering follows where the head looks relative to the vehicle.
 * Thrust is a Rigidbody force capped at a speed that depends on whether there is road underneath.
 * Tagged colliders trigger bonuses, fires, oil skids, portals, enemies and the level reset. Start
 * finds the story and the bike model, creates the timers, pauses, and disables all
 * portal-influenced scenery. startDriving gives a nonzero speed that Update then replaces each
 * frame with the terrain speed. A portal teleports the vehicle to its spout and enables only the
 * scenery around it. OnGUI draws screen flashes from a timer.
 */
using UnityEngine;
using System;

public class SnowMobileBehaviour : MonoBehaviour
{

	public GameObject m_VirtualRealityController;
	public const string SNOW_MOBILE_COLLIDER_TAG = "Controlled";

	private System.Random rnd = new System.Random ();

	public bool m_TurningEnabled = true;
	private float m_PullRotation = 0;
	private float m_ActualRotation = 0;
	private float m_ActualRotationX = 0;
	private Vector3 m_Speed = new Vector3(0,0,0);
	private Texture2D m_FlashTexture;
	public StartButtonBehaviour m_StartButton;
    public ClockBehaviour m_Clock;
    public SoundEffectsBehaviour m_SoundEffects;

    private GameStory m_GameStory;
    private GameTimer m_SkidUntil;
	private GameTimer m_SpeedBoost;
	private GameTimer m_FlashTimer;
	public Renderer m_SlipperyRoadIndicator;

    private GameObject bike;
    private const float FLASH_DURATION = 1f;
    private string pendingHighScoreText;
    private Color m_FlashColor;
    private Rigidbody m_RigiBody;
    public GameObject m_FirstLevel;
    /// <summary>
    /// Cached lookup. Unity's bool conversion treats a destroyed object as false, so a destroyed
    /// instance is searched for again.
    /// </summary>
    private static SnowMobileBehaviour m_GlobalInstance;

    internal static SnowMobileBehaviour getGlobalInstance()
    {
        if (!m_GlobalInstance)
        {
            m_GlobalInstance = FindObjectOfType<SnowMobileBehaviour>();
        }
        return m_GlobalInstance;
    }

    internal void Accelerate(Vector3 acceleration)
    {
        // Multiplying by mass makes the argument act as an acceleration whatever the body's mass.
        m_RigiBody.AddForce(acceleration * m_RigiBody.mass);
    }

    internal void pauseGame()
    {
        // Zero speed stops Update from picking up the terrain speed, so the vehicle stays still
        // until startDriving.
        m_Speed = new Vector3(0,0,0);
        m_StartButton.pullButtonBackOut();
        m_Clock.pause();
    }

    internal void calibrationComplete()
    {
        m_GameStory.startStory(1);
    }

    void Start() {
		m_GameStory = FindObjectOfType<GameStory> ();
		// Needs at least one object tagged Bike, otherwise indexing the empty array throws; only
		// the first one found is used.
		bike = GameObject.FindGameObjectsWithTag ("Bike") [0];
		m_RigiBody = GetComponent<Rigidbody>();
		// A 1x1 texture that OnGUI recolors and stretches over the whole screen.
		m_FlashTexture = new Texture2D(1, 1);
		m_FlashTexture.SetPixel(0, 0, Color.blue);
		m_FlashTexture.Apply();
		m_SkidUntil = new GameTimer(0, false);
		m_FlashTimer = new GameTimer(0, false);
		m_SpeedBoost = new GameTimer(0, false);
		pauseGame();
        // Runs after pauseGame, so every influenced controller starts paused until a portal
        // enables its area.
        disableAllSceneryForBetterCalibarationPerformance();
	}

    private void enableOnlyThePartsOfTheSceneThatThisBikeIsIn()
    {
        PortalInfluence[] allInfluences = FindObjectsOfType<PortalInfluence>();
        foreach (PortalInfluence influence in allInfluences)
        {
            if (influence.isInfluenced(transform.position))
            {
                influence.enableAllObjectsInfluencedByThePortal();
            }
            else
            {
                influence.disableAllObjectsInfluencedByThePortal();
            }
        }
    }

    private void disableAllSceneryForBetterCalibarationPerformance()
    {
        PortalInfluence[] allInfluences = FindObjectsOfType<PortalInfluence>();
        foreach (PortalInfluence influence in allInfluences)
        {
            influence.disableAllObjectsInfluencedByThePortal ();
        }
    }


    public void updateSteeringFromHeadPosition()
    {
        Vector3 bikeOrentation = transform.forward;
        Vector3 cameraOrentation = Camera.main.transform.forward;
        Vector3 cross = Vector3.Cross(bikeOrentation, cameraOrentation);
        // cross.y grows with the yaw gap between the bike and the view. Squaring it while keeping
        // its opposite sign, e.g. 0.5 gives 0.25 * -1 * 100 = -25.
        m_PullRotation = Mathf.Max(0, Mathf.Pow(cross.y, 2)) * Math.Sign(-cross.y) * 100;
    }

    void Update ()
    {
        updateSteeringFromHeadPosition();
        handleQuitOnBackButton ();


        if (Time.time > 10 && m_FirstLevel != null)
        {
            m_FirstLevel  = null;
        }

        // Eases the lean toward the pull at rate 5 per second. Pull 25 from 0 at deltaTime 0.02
        // adds 2.5 this frame.
        m_ActualRotation += (m_PullRotation - m_ActualRotation) * 5.0f * Time.deltaTime;
        // While a skid timer runs, the heading freezes and the slippery-road indicator shows.
        if (!m_SkidUntil.isInProgress()) {
			if (m_TurningEnabled) {
				// The heading turns by minus the pull, in degrees per second: a pull of -25 turns
				// it 25 degrees per second.
				m_ActualRotationX -= m_PullRotation * 1.0f * Time.deltaTime;
			}
			m_SlipperyRoadIndicator.enabled = false;
		} else {
			m_SlipperyRoadIndicator.enabled = true;
		}
		// Rotation is rebuilt from scratch every frame. The body gets only the stored yaw, and the
		// bike model leans around z by a tenth of the eased rotation. Any rotation physics gives
		// the body is discarded.
		transform.rotation = Quaternion.identity;
		bike.GetComponent<Transform>().rotation = Quaternion.identity;
        if (m_TurningEnabled) {
			bike.GetComponent<Transform>().Rotate(0, 0, m_ActualRotation/10.0f);
        }
		transform.Rotate(0, m_ActualRotationX, 0);

		// The speed is refreshed only once it is nonzero, so the zero set by pauseGame persists
		// until startDriving.
		if (m_Speed.sqrMagnitude >  0.00001) {
			m_Speed = new Vector3(0, 0, getDrivingTerrainSpeed());
		}

		// Thrust along the heading is speed * 4000 * deltaTime, then scaled by mass inside
		// Accelerate.
		Accelerate(m_Speed.magnitude * transform.forward * 4000 * Time.deltaTime);

		// Clamps the whole velocity, vertical part included, to the current terrain speed.
		if (m_RigiBody.velocity.magnitude > m_Speed.magnitude) {
			m_RigiBody.velocity = m_RigiBody.velocity.normalized * m_Speed.magnitude;
		}
	}

    private static void handleQuitOnBackButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void startDriving()
    {
        m_Speed = new Vector3(0, 0, 3);
        m_Clock.activate();
    }

    public void resetHeadRotation()
    {
        // Recentering happens only when GazeActivator reports the app is not on Daydream.
        if (!GazeActivator.runningOnDayDream())
        {
            UnityEngine.XR.InputTracking.Recenter();
        }
    }

    public void allowVehicleToTurn(bool val) {
		m_TurningEnabled = val;
	}

	public void ViewerOrientation(Quaternion orientation)
    {
        Vector3 forward = orientation * Vector3.forward;
        // Alternative steering from an orientation: forward.x 0.5 gives a pull of -1 * 0.25 * 120
        // = -30.
        m_PullRotation = Mathf.Sign(-forward.x) * Mathf.Pow(Mathf.Abs(forward.x), 2) * 120;
    }

	public float getDrivingTerrainSpeed() {
		float rayLengh = 2.0f;
		// The ray starts 1 unit above the vehicle and reaches 2 units down, so it covers up to 1
		// unit below the pivot.
		RaycastHit[] hits = Physics.RaycastAll (transform.position + Vector3.up, Vector3.down, rayLengh);
		foreach (var hit in hits) {
			var objectBellow = hit.transform;
			if (objectBellow.tag.Equals ("Road")) {
				float speedMultiplyer = 0.66f;
				if (m_SpeedBoost.isInProgress()) {
					// While the boost is active this adds between 0 and 1. If getProgress returns
					// 0 at the start, the multiplier is 1.66 and the speed 4.98, against 1.98
					// without the boost.
					speedMultiplyer += Mathf.Pow (Mathf.Cos (m_SpeedBoost.getProgress () * 1.4959966f), 0.25f);
				}
				return 3.0f * speedMultiplyer;
			}
		}
		// Off-road speed whenever no hit below is tagged Road.
		return 1;
	}

	public void OnCollisionEnter(Collision col) {
		handleCollisions (col.collider);
	}

	/// <summary>
	/// Stay fires on every physics step while overlapping, so a trigger's effect, such as a portal
	/// or oil skid, can be reapplied repeatedly.
	/// </summary>
	public void OnTriggerStay(Collider other) {
		handleCollisions (other);
	}

	private void handleCollisions(Collider other) {
		// The bonus object is destroyed, so it pays out once. The 4-second boost timer is
		// restarted, not extended.
		if (other.gameObject.CompareTag ("Bonus")) {
			print ("Bonus collected");

			Destroy (other.gameObject);
			m_SoundEffects.playSound(m_SoundEffects.m_BonusSound);
			int boostDuration = 4;
			m_SpeedBoost = new GameTimer (boostDuration, false);
			flashAColorOnTheScreen (boostDuration, new Color (0.5f, 1f, 0.5f, 0.4f));
		}
		else if (other.gameObject.CompareTag ("EnemyTrigger")) {
			// EnemyTrigger objects must carry a MoveTowardsTrigger component.
			other.GetComponent<MoveTowardsTrigger> ().onPlayerEnteredTrigger (gameObject);
		}
		if (other.gameObject.CompareTag ("EndGoal")) {
			// Reaching the goal reloads the active scene by name.
			UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
		if (other.gameObject.CompareTag ("Hazzard")) {
			// Needs a FireBehavior in the children; the collision sound plays only when StartAFire
			// returns true.
			if (GetComponentsInChildren<FireBehavior> () [0].StartAFire()) {
                m_SoundEffects.playSound(m_SoundEffects.m_CollisionSound);
            }
		}
		if (other.gameObject.CompareTag ("OilSlick")) {
			float slipingForSeconds = 3;
			flashAColorOnTheScreen (slipingForSeconds, new Color (0.5f, 0.75f, 0.2f, 0.5f));
			m_SkidUntil = new GameTimer (slipingForSeconds, false);
		} 
		if (other.gameObject.CompareTag ("Portal")) {

            var selectedPortalSpout = other.gameObject.GetComponent<PortalBehaviour>().m_PortalSpout;
            // Places the vehicle one local-up vector above the spout.
            transform.position = selectedPortalSpout.transform.position + transform.up;
            flashAColorOnTheScreen (1, Color.blue);
            m_SoundEffects.playSound(m_SoundEffects.m_PortalSound);

            var newPortalOrentation = selectedPortalSpout.transform.rotation;
            // Update rebuilds rotation from this yaw, so setting it turns the vehicle to face
            // along the spout.
            m_ActualRotationX = newPortalOrentation.eulerAngles.y;

            // Runs after the teleport so the influence spheres are judged at the new position.
            enableOnlyThePartsOfTheSceneThatThisBikeIsIn();
		}
	}

    private void teleportToNextLevel(GameObject selectedPortalSpout)
    {
        transform.position = selectedPortalSpout.transform.position + transform.up;
        flashAColorOnTheScreen(1, Color.blue);
        m_SoundEffects.playSound(m_SoundEffects.m_PortalSound);

        // Unlike the portal branch in handleCollisions, this path also starts story part 2 and
        // leaves the heading and scenery untouched.
        m_GameStory.startStory(2);
    }

    internal void flashAColorOnTheScreen(float flashDuration, Color colorToFlash, bool ignoreGameTimer = false)
    {
        m_FlashColor = colorToFlash;
        m_FlashTimer = new GameTimer(flashDuration, ignoreGameTimer);
    }

    public void OnGUI() {
		if (m_FlashTimer.isInProgress()) {
			// f runs from 1 down to 0 as the timer progresses. The color is blended with a
			// zero-alpha copy of itself, so its alpha fades linearly, e.g. 0.4 becomes 0.2
			// halfway.
			float f = 1-m_FlashTimer.getProgress();
			var c = 1 * m_FlashColor;
			c.a = 0;
			c = m_FlashColor * f + c * (1-f);
			m_FlashTexture.SetPixel(0, 0, c);
			m_FlashTexture.Apply();
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_FlashTexture);
		}
	}
}
