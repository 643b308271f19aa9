/*
 * Advances the GameStory to its next level, then hides this button's parent object.
 */
using UnityEngine;

public class NextLevelButtonBehaviour : GazeMenuButton
{
    public override void onMenuButtonActivated()
    {
        FindObjectOfType<GameStory>().nextLevel();
        transform.parent.gameObject.SetActive(false);
    }
}
