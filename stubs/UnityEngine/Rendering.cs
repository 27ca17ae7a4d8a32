// Stand-in for the Unity engine: textures with real pixels and PNG/JPG coding, sprites, renderers,
// materials and an orthographic camera. There is no renderer: Camera.Render only clears its target.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    /// <summary>Pixels as RGBA bytes, bottom row first, as Unity counts rows.</summary>
    public class Texture : Object
    {
        internal byte[] data;
        public int width { get; private set; }
        public int height { get; private set; }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            data = new byte[w * h * 4];
        }

        internal void Fill(Color c)
        {
            for (int i = 0; i < data.Length; i += 4)
            {
                data[i] = ToByte(c.r); data[i + 1] = ToByte(c.g); data[i + 2] = ToByte(c.b); data[i + 3] = ToByte(c.a);
            }
        }

        internal static byte ToByte(float v) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255); }

        internal byte[] FlipRows(byte[] source)
        {
            var flipped = new byte[source.Length];
            int row = width * 4;
            for (int y = 0; y < height; y++) Buffer.BlockCopy(source, y * row, flipped, (height - 1 - y) * row, row);
            return flipped;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// This stub ignores format and mipChain, so every texture holds four bytes per pixel and
        /// has no mipmaps; Unity keeps the requested format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// An x or y outside the texture here indexes the byte array directly, so it reads another
        /// row or throws; Unity clamps or repeats the coordinates by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            int i = (y * width + x) * 4;
            return new Color(data[i] / 255f, data[i + 1] / 255f, data[i + 2] / 255f, data[i + 3] / 255f);
        }

        /// <summary>Copies a block of RenderTexture.active; what lies outside it stays as it was.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = false)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null) return;
            for (int y = 0; y < (int)source.height; y++)
            {
                int sy = (int)source.y + y, dy = destY + y;
                if (sy < 0 || sy >= from.height || dy < 0 || dy >= height) continue;
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, dx = destX + x;
                    if (sx < 0 || sx >= from.width || dx < 0 || dx >= width) continue;
                    Buffer.BlockCopy(from.data, (sy * from.width + sx) * 4, data, (dy * width + dx) * 4, 4);
                }
            }
        }

        /// <summary>
        /// This stub does nothing here, because the pixels already live in the byte array; Unity
        /// uploads them to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(FlipRows(data), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(FlipRows(data), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }

        /// <summary>Decodes PNG or JPG bytes into this texture, which takes the image's size.</summary>
        public bool LoadImage(byte[] bytes)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                Resize(image.Width, image.Height);
                data = FlipRows(image.Data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { Resize(width, height); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub gives a new shader for any name; Unity gives null when no shader has that
        /// name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();
        public Shader shader { get; private set; }

        public Material(Shader shader) { this.shader = shader; name = shader.name; }

        public void SetInt(string property, int value) { values[property] = value; }
        public int GetInt(string property) { float v; return values.TryGetValue(property, out v) ? (int)v : 0; }

        internal override void OnCloned(Object original) { values = new Dictionary<string, float>(values); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>An orthographic camera: orthographicSize world units from the screen's middle to its top.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled && go.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        /// <summary>
        /// This stub ignores the camera's rotation and any targetTexture, and always uses the fixed
        /// Screen size; Unity's mapping includes both.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
        }

        /// <summary>No scene is drawn: the target is cleared to the background colour.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(backgroundColor);
        }
    }
}
