/*
 * A gaze menu button that quits the app through GazeActivator when activated.
 */
using UnityEngine;

public class ExitButtonBehaviour : GazeMenuButton
{
    public override void onMenuButtonActivated()
    {
        GazeActivator.quitTheAppProperly();
    }
}
