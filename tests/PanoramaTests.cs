/*
 * Checks the capture panorama's icosphere builder and screen fade without the game scene: the mesh
 * test calls the builder alone, and the fade test launches a scene with one camera object and
 * sends its post-render message by hand, then reads the quad Host recorded.
 */
using CapturePanorama;
using CapturePanorama.Internals;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The capture panorama's sphere mesh and fade quad.</summary>
public class PanoramaTests : SceneTest
{
    [Theory]
    [InlineData(1, 42, 80)]
    [InlineData(2, 162, 320)]
    public void IcosphereSplitsEveryTriangleInFourWithSharedPointsOnTheSphere(int iterations, int vertices, int triangles)
    {
        Mesh mesh = Icosphere.BuildIcosphere(2f, iterations);
        // Each iteration splits every face in four, so 20 faces become 80 then 320, and shared
        // vertices number 10 × 4^n + 2: 42, then 162.
        Assert.Equal(vertices, mesh.vertices.Length);
        Assert.Equal(triangles * 3, mesh.triangles.Length);
        Assert.All(mesh.vertices, v => Assert.Equal(2f, v.magnitude, 4));
    }

    [Fact]
    public void FadeControlDrawsOneViewportQuadInItsMaterialColour()
    {
        GameObject camera = null;
        Launch(() =>
        {
            camera = Make("Capture Camera");
            camera.AddComponent<ScreenFadeControl>().fadeMaterial = new Material { color = new Color(0f, 0f, 0f, 0.5f) };
        });
        camera.SendMessage("OnCustomPostRender");
        Assert.Equal(new[] { new Vector3(0f, 0f, -12f), new Vector3(0f, 1f, -12f), new Vector3(1f, 1f, -12f), new Vector3(1f, 0f, -12f) }, Host.Quad);
        Assert.Equal(new Color(0f, 0f, 0f, 0.5f), Host.QuadColor);
    }
}
