/*
 * Starts the object's current Animator state at a random point in its cycle, so copies of the same
 * animation don't move in step.
 */
using UnityEngine;

public class AnimationDesync : MonoBehaviour
{

    void Start()
    {
        Animator anim = GetComponent<Animator>();
        AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
        float randomTime = Random.Range(0f, 1f);
        anim.Play(state.fullPathHash, -1, randomTime);

    }

    void Update()
    {

    }
}
