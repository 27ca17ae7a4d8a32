// Stand-in for the Unity engine: the frame loop that runs the scripts, and the calls that let a host
// drive it (step frames, move and press the pointer, click a UI object). Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Each frame advances game time by this many seconds.</summary>
        public const float FrameTime = 0.05f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<Contact> contacts = new HashSet<Contact>();
        static Collider2D mouseTarget;
        static bool endOfFrame;

        internal static double time;
        internal static int frame;
        internal static bool pressed, pressedDown, releasedUp;
        internal static Vector3 pointer;
        internal static string pendingScene;
        static bool stepping;

        /// <summary>Per-frame work of the engine's parts and plug-ins (tweens, sound).</summary>
        internal static event Action Ticking;
        internal static event Action Resetting;

        /// <summary>Runs frames: Start, triggers, mouse messages, Update, invokes, coroutines,
        /// animators, tweens, LateUpdate, end-of-frame coroutines, then destroys and scene loads.</summary>
        public static void Step(int frames = 1)
        {
            stepping = true;
            try
            {
                for (int n = 0; n < frames; n++)
                {
                    frame++;
                    // Game time moves a fixed 0.05 s a frame, so frame 20 is 1 s. Unity's
                    // deltaTime follows real frame time instead.
                    time = frame * (double)FrameTime;
                    foreach (MonoBehaviour mb in Behaviours())
                    {
                        if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; CallMessage(mb, "Start"); }
                    }
                    // Contacts are brought up to date once a frame, before Update. Unity steps
                    // physics on its own fixed timestep, which may run zero or several times in a
                    // frame.
                    Physics2D.UpdateContacts(ref contacts);
                    SendMouseMessages();
                    foreach (MonoBehaviour mb in Behaviours()) if (mb.isActiveAndEnabled && !mb.destroyed) CallMessage(mb, "Update");
                    RunInvokes();
                    ResumeRoutines(false);
                    foreach (GameObject go in SceneObjects())
                    {
                        foreach (Animator animator in go.GetComponents<Animator>()) animator.Advance(FrameTime);
                        foreach (AudioSource source in go.GetComponents<AudioSource>()) source.Advance(FrameTime);
                    }
                    if (Ticking != null) Ticking();
                    foreach (MonoBehaviour mb in Behaviours()) if (mb.isActiveAndEnabled && !mb.destroyed) CallMessage(mb, "LateUpdate");
                    ResumeRoutines(true);
                    DestroyDue();
                    if (pendingScene != null) LoadPendingScene();
                    pressedDown = releasedUp = false;
                }
            }
            finally
            {
                stepping = false;
            }
        }

        /// <summary>Steps frames until the given game time has passed.</summary>
        public static void Run(float seconds) { Step(Mathf.CeilToInt(seconds / FrameTime - 0.001f)); }

        /// <summary>Ends everything, kept objects too, and starts time again: a fresh run for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            contacts.Clear();
            mouseTarget = null;
            pendingScene = null;
            time = frame = 0;
            pressed = pressedDown = releasedUp = false;
            pointer = Vector3.zero;
            if (Resetting != null) Resetting();
        }

        public static void MouseMove(float x, float y) { pointer = new Vector3(x, y, 0); }
        public static void MouseDown() { pressed = true; pressedDown = true; }
        public static void MouseUp() { pressed = false; releasedUp = true; }

        /// <summary>A tap at the centre of a UI object: it reaches the object only when the object is on
        /// screen and the topmost UI graphic there is the object or one of its children. Unity's
        /// click handlers of the graphic's nearest handling object (or parent) then run.</summary>
        public static bool Click(GameObject go)
        {
            var rt = go.transform as RectTransform;
            if (rt == null || !go.activeInHierarchy)
            {
                Debug.Log("click " + go.name + ": not an active UI object");
                return false;
            }
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            Vector3 center = (corners[0] + corners[2]) / 2;
            if (center.x < 0 || center.y < 0 || center.x > Screen.width || center.y > Screen.height)
            {
                Debug.Log("click " + go.name + ": off screen at " + center);
                return false;
            }
            GameObject hit = RaycastUI(center);
            if (hit == null || !hit.transform.IsChildOf(go.transform))
            {
                Debug.Log("click " + go.name + ": blocked by " + (hit == null ? "nothing to hit" : hit.name));
                return false;
            }
            // The tap is part of a frame: a scene it loads comes at the end of the next one.
            bool wasStepping = stepping;
            stepping = true;
            try
            {
                for (Transform t = hit.transform; t != null; t = t.parent)
                {
                    IPointerClickHandler[] handlers = t.gameObject.GetComponents<IPointerClickHandler>();
                    if (handlers.Length == 0) continue;
                    var data = new PointerEventData();
                    foreach (IPointerClickHandler h in handlers)
                    {
                        var b = h as Behaviour;
                        if (b != null && !b.isActiveAndEnabled) continue;
                        Call(h, typeof(IPointerClickHandler).GetMethod("OnPointerClick"), new object[] { data });
                    }
                    break;
                }
            }
            finally
            {
                stepping = wasStepping;
            }
            return true;
        }

        /// <summary>The topmost raycast target of the UI at a screen point: canvases by sorting order,
        /// and within one the later drawn (deeper, later sibling) on top.</summary>
        public static GameObject RaycastUI(Vector3 point)
        {
            var canvases = new List<Canvas>();
            foreach (GameObject go in SceneObjects())
            {
                Canvas c = go.GetComponent<Canvas>();
                if (c != null && go.activeInHierarchy && (go.transform.parent == null || go.transform.parent.GetComponentInParent<Canvas>() == null)) canvases.Add(c);
            }
            canvases.Sort((a, b) => a.sortingOrder.CompareTo(b.sortingOrder));
            GameObject hit = null;
            foreach (Canvas c in canvases) HitTest(c.transform, point, ref hit);
            return hit;
        }

        static void HitTest(Transform t, Vector3 point, ref GameObject hit)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (UI.Graphic g in t.gameObject.GetComponents<UI.Graphic>())
            {
                if (g.enabled && g.raycastTarget && g.Contains(point)) hit = t.gameObject;
            }
            foreach (Transform child in t.children) HitTest(child, point, ref hit);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }

        /// <summary>Takes an object and its children out of the scene: it becomes an asset.</summary>
        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static GameObject[] SceneObjects() { return objects.ToArray(); }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            }
            return list;
        }

        internal static void Awaken(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.awoken) return;
            mb.awoken = true;
            CallMessage(mb, "Awake");
            if (mb.enabled && !mb.destroyed) CallMessage(mb, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (!mb.awoken) Awaken(mb);
                else if (mb.enabled) CallMessage(mb, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeFlag) Activated(child.gameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || !mb.awoken) continue;
                if (mb.enabled) CallMessage(mb, "OnDisable");
                StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeFlag) Deactivated(child.gameObject);
        }

        /// <summary>A method of any access by name, the most derived first, as Unity finds messages.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static void CallMessage(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        /// <summary>A script's exception is logged and the frame goes on, as in Unity.</summary>
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void SendMouseMessages()
        {
            // As in Unity, the pressed collider gets the drag and up messages. Unlike Unity, this
            // stub never sends OnMouseEnter, OnMouseOver, OnMouseExit or OnMouseUpAsButton.
            if (pressedDown)
            {
                mouseTarget = Physics2D.ColliderAt(pointer);
                if (mouseTarget != null) SendToScripts(mouseTarget.gameObject, "OnMouseDown");
            }
            else if (pressed && mouseTarget != null)
            {
                SendToScripts(mouseTarget.gameObject, "OnMouseDrag");
            }
            if (releasedUp && mouseTarget != null)
            {
                SendToScripts(mouseTarget.gameObject, "OnMouseUp");
                mouseTarget = null;
            }
        }

        internal static void SendToScripts(GameObject go, string message, object arg = null)
        {
            if (go == null) return;
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.isActiveAndEnabled) CallMessage(mb, message, arg);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) doomed.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, double> entry in doomed.ToArray())
            {
                if (entry.Value > time + 1e-6) continue;
                doomed.Remove(entry);
                if (entry.Key) entry.Key.DestroyNow();
            }
        }

        /// <summary>During a frame the scene changes at its end; between frames, at once.</summary>
        internal static void LoadScene(string name)
        {
            pendingScene = name;
            if (!stepping) LoadPendingScene();
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
            }
            SceneManager.Build(name);
        }

        // Coroutines ---------------------------------------------------------------------------

        class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public double since;
            public int sinceFrame;
            public Coroutine handle = new Coroutine();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(body);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner == owner || (object)r.owner == owner) Finish(r);
            }
        }

        static void Finish(Routine r)
        {
            r.handle.done = true;
            routines.Remove(r);
        }

        static void Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(r); return; }
                if (!moved) { r.stack.Pop(); continue; }
                if (top.Current is IEnumerator) { r.stack.Push((IEnumerator)top.Current); continue; }
                r.wait = top.Current;
                r.since = time;
                r.sinceFrame = endOfFrame ? frame + 1 : frame;
                return;
            }
            Finish(r);
        }

        static bool Ready(Routine r, bool atEndOfFrame)
        {
            object w = r.wait;
            if (w is WaitForEndOfFrame) return atEndOfFrame;
            if (atEndOfFrame) return false;
            if (w is WaitForSeconds) return time + 1e-6 >= r.since + ((WaitForSeconds)w).seconds;
            if (w is WaitUntil) return ((WaitUntil)w).predicate();
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            // Any other yielded value, WaitForFixedUpdate among them, waits just one frame here.
            // Unity resumes WaitForFixedUpdate after its fixed step.
            return frame > r.sinceFrame;
        }

        static void ResumeRoutines(bool atEndOfFrame)
        {
            endOfFrame = atEndOfFrame;
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { Finish(r); continue; }
                bool ready;
                try { ready = Ready(r, atEndOfFrame); }
                catch (Exception e) { Debug.LogException(e); Finish(r); continue; }
                if (ready) Advance(r);
            }
            endOfFrame = false;
        }

        // Invoke ---------------------------------------------------------------------------------

        class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float rate;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = owner, name = name, due = time + delay, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => (object)i.owner == owner && i.name == name);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > time + 1e-6) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.due += i.rate;
                else invokes.Remove(i);
                MethodInfo m = FindMethod(i.owner.GetType(), i.name);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                else Call(i.owner, m, null);
            }
        }
    }
}
