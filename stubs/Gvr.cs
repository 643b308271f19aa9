// Stand-in for the Google VR SDK's Daydream call: there is no headset home here, so leaving for it
// says so and ends the loop as Application.Quit does.
public static class GvrDaydreamApi
{
    public static void LaunchVrHome()
    {
        System.Console.WriteLine("Leaving for the headset's home");
        UnityEngine.Application.Quit();
    }
}
