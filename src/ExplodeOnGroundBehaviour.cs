/*
 * Makes one piece of a destructible target break away after contact or displacement, scores it,
 * and tells its owning DestructableTargetClassifier when it is gone. Collisions and
 * destroyFoundations only schedule a destruction time through destroyIn, and Update hides the
 * piece once that time passes. reinstateThisAsset resets the saved transform and state so the
 * piece can be reused.
 */
using System;
using UnityEngine;

public class ExplodeOnGroundBehaviour : MonoBehaviour {

    /// <summary>
    /// Single.MaxValue means no destruction is scheduled.
    /// </summary>
    private float m_DestroyTime = Single.MaxValue;
    bool destroyed = false;
    public bool m_StandingOnFloor = false;
    public float m_ScoreValue = 1f;
    float delay = 1;
    public Vector3 m_InitialScale;
    Vector3 m_OriginalPosition;
    public bool m_SleepPhysicsOnStart;
    DestructableTargetClassifier m_Parent;
    Vector3 m_InitialPosition;
    Quaternion m_InitialRotaion;

    // Use this for initialization
    void Awake () {
        saveTransform();
        registerWithParent();
        m_OriginalPosition = transform.localPosition;
        Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
        if (rigidbody != null && m_SleepPhysicsOnStart)
            rigidbody.Sleep();
        m_InitialScale = this.transform.localScale;
    }


    private void registerWithParent()
    {
        GameObject parent = gameObject;
        // Walks up from this object, itself included, to the nearest ancestor that has a
        // classifier. A piece with no such ancestor is never counted by any target.
        while (!m_Parent)
        {
            m_Parent = parent.GetComponent<DestructableTargetClassifier>();
            if (!parent.transform.parent)
            {
                break;
            }
            parent = parent.transform.parent.gameObject;
        }
        if (m_Parent)
        {
            m_Parent.registerChild(this);
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (!m_StandingOnFloor && collision.collider.CompareTag("Road"))
        {
            destroyIn(delay/2);
        }
        if (collision.collider.CompareTag("Controlled") || collision.collider.CompareTag("BulldozerPart"))
        {
            destroyIn(delay);
        }
        // A piece moved more than about 1.41 units (squared distance 2) from its starting local
        // position gets a random delay of 4 to 5 seconds.
        if ((m_OriginalPosition - transform.localPosition).sqrMagnitude > 2)
        {
            destroyIn(UnityEngine.Random.Range(4 * delay, delay * 5));
        }
    }

    public void destroyFoundations()
    {
        if (m_StandingOnFloor)
        {
            destroyIn(delay / 2);
        }
    }

    // Update is called once per frame
    void Update () {
        float timeToDestroy = m_DestroyTime - Time.time;
        if (timeToDestroy <= 0)
        {
            if (m_Parent)
            {
                m_Parent.childDestroyed(this);
            }
            // Deactivating the piece stops Update, so the parent hears about each destruction only
            // once.
            gameObject.SetActive(false);
        }
    }


    void destroyIn(float delay)
    {
        // Score is added only on the first call. Later calls can only bring the scheduled time
        // earlier: a pending 4.5 second delay followed by a road hit becomes 0.5 seconds.
        if (!destroyed)
        {
            var scoreBehaviour = FindObjectOfType<ScoreBehaviour>();
            scoreBehaviour.increment(m_ScoreValue);
        }
        m_DestroyTime = Mathf.Min(m_DestroyTime, Time.time + delay);
        destroyed = true;
    }

    void saveTransform()
    {
        m_InitialPosition = this.transform.localPosition;
        m_InitialRotaion = this.transform.localRotation;
    }

    private void restoreSavedTransform()
    {
        this.transform.localPosition = m_InitialPosition;
        this.transform.localRotation = m_InitialRotaion;
    }

    public void reinstateThisAsset()
    {
        gameObject.SetActive(false);
        destroyed = false;
        m_DestroyTime = Single.MaxValue;
        restoreSavedTransform();
        gameObject.SetActive(true);
    }
}
