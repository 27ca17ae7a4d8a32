// Stand-in for the Unity engine: 2D colliders as boxes, trigger enter/exit between overlapping ones,
// and the collider under the pointer for OnMouseDown/Drag/Up.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal virtual Rect WorldBounds() { return new Rect(transform.position, Vector2.zero); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal override Rect WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.TransformPoint(offset);
            float w = Mathf.Abs(size.x * scale.x), h = Mathf.Abs(size.y * scale.y);
            // The box is axis-aligned and built from scale alone, ignoring rotation, unlike Unity,
            // where the box turns with its transform.
            return new Rect(center.x - w / 2, center.y - h / 2, w, h);
        }
    }

    internal struct Contact
    {
        public Collider2D a, b;
    }

    public static class Physics2D
    {
        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>()) if (c.enabled) list.Add(c);
            }
            return list;
        }

        static bool Overlap(Rect r, Rect s)
        {
            return r.xMin < s.xMax && s.xMin < r.xMax && r.yMin < s.yMax && s.yMin < r.yMax;
        }

        /// <summary>The collider at a screen point seen through the main camera: the nearest to the
        /// camera, and of equals the one made last.</summary>
        internal static Collider2D ColliderAt(Vector3 screenPoint)
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector3 p = cam.ScreenToWorldPoint(screenPoint);
            Collider2D best = null;
            foreach (Collider2D c in Colliders())
            {
                if (c.WorldBounds().Contains(p) && (best == null || c.transform.position.z <= best.transform.position.z)) best = c;
            }
            return best;
        }

        internal static void UpdateContacts(ref HashSet<Contact> contacts)
        {
            List<Collider2D> all = Colliders();
            var now = new HashSet<Contact>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (all[i].gameObject == all[j].gameObject || !Overlap(all[i].WorldBounds(), all[j].WorldBounds())) continue;
                    var contact = new Contact { a = all[i], b = all[j] };
                    var reverse = new Contact { a = all[j], b = all[i] };
                    now.Add(contacts.Contains(reverse) ? reverse : contact);
                }
            }
            foreach (Contact c in contacts)
            {
                if (now.Contains(c)) continue;
                if (c.a) Engine.SendToScripts(c.a.gameObject, "OnTriggerExit2D", c.b);
                if (c.b) Engine.SendToScripts(c.b.gameObject, "OnTriggerExit2D", c.a);
            }
            foreach (Contact c in now)
            {
                if (contacts.Contains(c)) continue;
                // Enter and exit go to any two overlapping enabled colliders, whereas Unity needs
                // one of them marked as a trigger and a Rigidbody2D on one side.
                Engine.SendToScripts(c.a.gameObject, "OnTriggerEnter2D", c.b);
                Engine.SendToScripts(c.b.gameObject, "OnTriggerEnter2D", c.a);
            }
            contacts = now;
        }
    }
}
