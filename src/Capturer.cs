using System.IO;
using UnityEngine;

/// <summary>
/// Takes a photo through the camera on its object, at the screen's size, and saves it as PNG.
/// </summary>
public class Capturer : MonoBehaviour
{
    Texture2D photo;

    public Texture2D TakePhoto()
    {
        Camera camera = GetComponent<Camera>();
        RenderTexture target = new RenderTexture(Screen.width, Screen.height, 24);
        camera.targetTexture = target;
        camera.Render();
        RenderTexture.active = target;
        photo = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        photo.name = "photo";
        photo.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        photo.Apply();
        RenderTexture.active = null;
        camera.targetTexture = null;
        return photo;
    }

    /// <summary>
    /// Writes the last photo.
    /// </summary>
    public void Save(string path)
    {
        File.WriteAllBytes(path, photo.EncodeToPNG());
    }
}
