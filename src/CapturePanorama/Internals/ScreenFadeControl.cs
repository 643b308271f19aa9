using UnityEngine;

namespace CapturePanorama.Internals
{
    public class ScreenFadeControl : MonoBehaviour
    {
        public Material fadeMaterial;
        
        /// <summary>
        /// Draws one quad over the whole viewport in the material's color.
        /// </summary>
        void OnCustomPostRender()
        {		
            fadeMaterial.SetPass(0);
            // Pushed so the orthographic matrix set below does not leak into later drawing.
            GL.PushMatrix();
            GL.LoadOrtho(); // Note: no need to use a texture coordinate for the near clipping plane
            GL.Color(fadeMaterial.color);
            // LoadOrtho maps 0..1 to the viewport, so these corners cover the full screen.
            GL.Begin(GL.QUADS);
            // Bottom Left
            GL.Vertex3(0, 0, -12);
            // Top Left
            GL.Vertex3(0, 1, -12);
            // Top Right
            GL.Vertex3(1, 1, -12);
            // Bottom Right
            GL.Vertex3(1, 0, -12);
            GL.End();
            GL.PopMatrix();
        }
    }
}
