/*
 * Reloads the active scene by name when activated, which restarts the current level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartButtonBehaviour : GazeMenuButton
{
    public override void onMenuButtonActivated()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
