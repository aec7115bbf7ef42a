/*
 * Camera image effect that draws each frame through a material built from a shader, blending by
 * intensity, with on-screen buttons to set intensity to 0, -50 or 50.
 */
using UnityEngine;

public class TestCameraEffect : MonoBehaviour
{
    public float intensity = 0;
    public Shader sahder;

    Material material;

    private void Awake()
    {
        // Falls back to a shader looked up by name when none is assigned; if that is also missing,
        // no material is made.
        if (sahder == null)
        {
            sahder = Shader.Find("Hidden/BWDiffuse");
        }

        if (sahder != null)
        {
            material = new Material(sahder);
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Copies the frame unchanged when there is no material or the intensity is zero.
        if (material == null || intensity == 0)
        {
            Graphics.Blit(source, destination);
            return;
        }

        // Passes intensity to the shader's _bwBlend property before blitting.
        material.SetFloat("_bwBlend", intensity);
        Graphics.Blit(source, destination, material);
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(50, 150, 100, 80), "intensity 0"))
        {
            intensity = 0;
        }

        if (GUI.Button(new Rect(50, 300, 100, 80), "intensity -50"))
        {
            intensity = -50;
        }

        if (GUI.Button(new Rect(50, 450, 100, 80), "intensity 50"))
        {
            intensity = 50;
        }
    }
}
