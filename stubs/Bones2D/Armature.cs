// Stand-in for the Bones2D skeletal animation plug-in: an armature whose slot displays show textures.
using UnityEngine;

namespace Bones2D
{
    /// <summary>Each slot's display sits at slots/&lt;slot&gt;/&lt;slot&gt; under the armature.</summary>
    public class Armature : MonoBehaviour
    {
        public string sortingLayerName = "Default";

        public void ChangeSpriteFrame(string slot, Texture texture, Material material, bool keepSize)
        {
            SpriteFrame frame = Display<SpriteFrame>(slot);
            if (frame != null) frame.texture = texture;
        }

        public void ChangeSpriteMesh(string slot, Texture texture, Material material, bool keepSize)
        {
            SpriteMesh mesh = Display<SpriteMesh>(slot);
            if (mesh != null) mesh.texture = texture;
        }

        T Display<T>(string slot) where T : Component
        {
            Transform display = transform.Find("slots/" + slot + "/" + slot);
            T found = display == null ? null : display.GetComponent<T>();
            if (found == null) Debug.LogWarning("Armature " + name + ": no " + typeof(T).Name + " display for slot " + slot);
            return found;
        }
    }

    /// <summary>A slot display drawn as one image.</summary>
    public class SpriteFrame : MonoBehaviour
    {
        public int sortingOrder;
        public Texture texture;
    }

    /// <summary>A slot display drawn as a deformable mesh with one texture.</summary>
    public class SpriteMesh : MonoBehaviour
    {
        public int sortingOrder;
        public Texture texture;
    }
}
