/*
 * An image effect that draws each rendered frame through FogMaterial, with setters that pass
 * screen positions to the material's _Offset and _Center properties; Awake starts the character
 * position at the centre (0.5, 0.5).
 */
using UnityEngine;

public class FogCamera : MonoBehaviour
{
    private static readonly string SHADER_ID_OFFSET = "_Offset";
    private static readonly string SHADER_ID_CENTER = "_Center";

    private void Awake()
    {
        SetCharacterPos(new Vector2(0.5f, 0.5f));
    }

    public Material FogMaterial;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, FogMaterial);
    }

    public void SetCharacterPos(Vector2 pos)
    {
        FogMaterial.SetVector(Shader.PropertyToID(SHADER_ID_OFFSET), pos);
    }

    public void SetEscapePos(Vector2 pos)
    {
        FogMaterial.SetVector(Shader.PropertyToID(SHADER_ID_CENTER), pos);
    }
}
