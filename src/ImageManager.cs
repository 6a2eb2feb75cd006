using UnityEngine;

/// <summary>
/// Takes pictures of what a camera sees.
/// </summary>
public static class ImageManager
{
    /// <summary>
    /// Renders the camera into a render texture of the given size and format and reads its pixels back
    /// into a new texture of that size and format.
    /// </summary>
    public static Texture2D RenderToTexture(Camera camera, int width, int height, TextureFormat textureFormat, RenderTextureFormat renderTextureFormat)
    {
        RenderTexture renderTexture = new RenderTexture(width, height, 24, renderTextureFormat);
        RenderTexture previousTarget = camera.targetTexture;
        RenderTexture previousActive = RenderTexture.active;

        camera.targetTexture = renderTexture;
        camera.Render();

        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(width, height, textureFormat, false);
        texture.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        texture.Apply();

        camera.targetTexture = previousTarget;
        RenderTexture.active = previousActive;
        renderTexture.Release();
        Object.Destroy(renderTexture);

        return texture;
    }
}
