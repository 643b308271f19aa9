using UnityEngine;

public class StartButtonBehaviour : GazeMenuButton
{
    /// <summary>
    /// Starts driving and pushes the button in; pausing pulls it back out.
    /// </summary>
    public override void onMenuButtonActivated()
    {
        SnowMobileBehaviour.getGlobalInstance().startDriving();
        GetComponent<LowerWhenDisabledBehaviour>().SetIsLowered(true);
    }

    public void pullButtonBackOut()
    {
        GetComponent<LowerWhenDisabledBehaviour>().SetIsLowered(false);
    }
}
