using System;
using System.Collections.Generic;
using System.Text;
using Bones2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of the scenes, what Unity's scene files and assets give the scripts: each
/// builder makes the objects that the scripts look up, sets the fields that a scene wires, joins
/// the UI events, and registers the prefabs, clips and blank placeholder art that Resources
/// holds. The tests build their scenes through these same builders.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// How long the Ball scene's ring takes to shrink.
    /// </summary>
    public static float ballTime = 3f;

    public static void Register()
    {
        SceneManager.AddBuilder("MakeUp", MakeUp);
        SceneManager.AddBuilder("MakeupShow", MakeupShow);
        SceneManager.AddBuilder("DressUp", DressUp);
        SceneManager.AddBuilder("Graffiti", Graffiti);
        SceneManager.AddBuilder("GraffitiShow", GraffitiShow);
        SceneManager.AddBuilder("Match", Match);
        SceneManager.AddBuilder("Ball", Ball);
    }

    /// <summary>
    /// An object by its path from an active object, such as "Canvas/SortBox"; the rest of the
    /// path may be inactive.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = GameObject.Find(parts[0]);
        if (root == null || parts.Length == 1) return root;
        Transform t = root.transform.Find(parts[1]);
        return t == null ? null : t.gameObject;
    }

    /// <summary>
    /// What the object shows: active, where it is (world and screen), and its parts' state.
    /// </summary>
    public static string Describe(string path)
    {
        GameObject go = Find(path);
        if (go == null) return path + ": not found";
        var s = new StringBuilder(path + ": active=" + go.activeInHierarchy);
        Vector3 p = go.transform.position;
        if (go.transform is RectTransform) s.Append(" screen=" + (Vector2)p);
        else if (Camera.main != null) s.Append(" pos=" + p + " screen=" + (Vector2)Camera.main.WorldToScreenPoint(p));
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is SpriteRenderer)
            {
                var r = (SpriteRenderer)c;
                s.Append(" sprite=" + Name(r.sprite) + " color=" + r.color);
                if (r.material != null) s.Append(" hue=" + r.material.GetInt("_Hue"));
            }
            else if (c is Image) s.Append(" image=" + Name(((Image)c).sprite));
            else if (c is Text) s.Append(" text=\"" + ((Text)c).text + "\"");
            else if (c is Slider) s.Append(" value=" + ((Slider)c).value.ToString("F2"));
            else if (c is Toggle) s.Append(" isOn=" + ((Toggle)c).isOn);
            else if (c is Button) s.Append(" interactable=" + ((Button)c).interactable);
            else if (c is Animator) s.Append(" clip=" + Name(((Animator)c).currentClip) + " speed=" + ((Animator)c).speed);
            else if (c is SpriteMesh) s.Append(" texture=" + Name(((SpriteMesh)c).texture));
            else if (c is SpriteFrame) s.Append(" texture=" + Name(((SpriteFrame)c).texture));
            else if (c is PaintCompleteChecker) s.Append(" progress=" + ((PaintCompleteChecker)c).Progress.ToString("F2"));
            else if (c is TrailRenderer) s.Append(" trail=" + ((TrailRenderer)c).startColor);
            else if (c is Particle2DSystem) s.Append(" playing=" + ((Particle2DSystem)c).isPlaying);
        }
        return s.ToString();
    }

    static string Name(UnityEngine.Object o)
    {
        return o == null ? "none" : o.name;
    }

    // Building blocks ----------------------------------------------------------------------------

    static GameObject Obj(string name, Transform parent, float x, float y, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// A world sprite with a box collider of the given size.
    /// </summary>
    static GameObject Body(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
    {
        var types = new List<Type>(components) { typeof(SpriteRenderer), typeof(BoxCollider2D) };
        GameObject go = Obj(name, parent, x, y, types.ToArray());
        go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    /// <summary>
    /// A UI object, its anchoredPosition (x, y) from the middle of its parent.
    /// </summary>
    static RectTransform Ui(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
    {
        var types = new List<Type>(components);
        types.Insert(0, typeof(RectTransform));
        var rt = (RectTransform)new GameObject(name, types.ToArray()).transform;
        rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(width, height);
        rt.anchoredPosition = new Vector2(x, y);
        return rt;
    }

    static Image Picture(string name, Transform parent, float x, float y, float width, float height)
    {
        return Ui(name, parent, x, y, width, height, typeof(Image)).GetComponent<Image>();
    }

    static Button Btn(string name, Transform parent, float x, float y, float width, float height, Action<Button> onClick)
    {
        Button b = Ui(name, parent, x, y, width, height, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick.AddListener(() => onClick(b));
        return b;
    }

    static T Part<T>(string name, Transform parent, float x, float y, float width, float height) where T : Component
    {
        return Ui(name, parent, x, y, width, height, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Pins the object's anchors and pivot at one point of its parent, e.g. (0, 0.5) the left middle.
    /// </summary>
    static RectTransform Anchor(RectTransform rt, float x, float y)
    {
        rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(x, y);
        return rt;
    }

    /// <summary>
    /// A screen-space canvas: UI positions in it are screen pixels.
    /// </summary>
    static Transform Canvas(string name, int order)
    {
        RectTransform rt = Ui(name, null, 0, 0, Screen.width, Screen.height, typeof(Canvas));
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        rt.GetComponent<Canvas>().sortingOrder = order;
        return rt;
    }

    static Camera MainCamera()
    {
        GameObject go = Obj("Main Camera", null, 0, 0, typeof(Camera));
        go.transform.position = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        return go.GetComponent<Camera>();
    }

    /// <summary>
    /// A blank placeholder for missing art.
    /// </summary>
    static Sprite Blank(string name)
    {
        var texture = new Texture2D(4, 4);
        texture.name = name;
        return Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Blank icons for the paths that a format gives from first to last.
    /// </summary>
    static void Icons(string format, int first, int last)
    {
        for (int i = first; i <= last; i++)
        {
            string path = string.Format(format, i);
            Resources.Register(path, Blank(path));
        }
    }

    /// <summary>
    /// Makes a built object a prefab asset, out of the scene.
    /// </summary>
    static GameObject Asset(string path, GameObject go)
    {
        Resources.Register(path, go);
        return go;
    }

    static GameObject Prefab(string path, params Type[] components)
    {
        return Asset(path, new GameObject(path.Substring(path.LastIndexOf('/') + 1), components));
    }

    /// <summary>
    /// The prefabs, material and icons that the game loads in every scene.
    /// </summary>
    static void CommonAssets()
    {
        Prefab("Prefabs/star", typeof(RectTransform), typeof(Image)).GetComponent<Image>().raycastTarget = false;
        Prefab("Prefabs/tick", typeof(RectTransform), typeof(Image)).GetComponent<Image>().raycastTarget = false;
        Prefab("Prefabs/ItemLock", typeof(RectTransform), typeof(Image)).GetComponent<Image>().raycastTarget = false;
        Prefab("Prefabs/SceneLock", typeof(RectTransform), typeof(Image));
        Prefab("Prefabs/OKParticles", typeof(ParticleSystem));
        RectTransform shopLock = Ui("ShopLock", null, 0, 0, 0, 0, typeof(Image));
        shopLock.anchorMin = Vector2.zero;
        shopLock.anchorMax = Vector2.one;
        Asset("Prefabs/ShopLock", shopLock.gameObject);
        RectTransform pop = Ui("UnlockPop", null, 0, 0, 400, 300, typeof(Image));
        Btn("btnUnlock", pop, -80, -100, 120, 50, b => { });
        Btn("btnClose", pop, 80, -100, 120, 50, b => { });
        Asset("Prefabs/UnlockPop", pop.gameObject);
        Resources.Register("Matrial/Graffiti/GraffitiColoring", new Material(Shader.Find("Graffiti/Coloring")));
        Icons("ui/UIBar/RESET", 0, 0);
        Icons("ui/UIBar/RESET_w", 0, 0);
    }

    /// <summary>
    /// Puts the loading cover, then the pop-up layer, on top of what the canvas holds.
    /// </summary>
    static GameObject AddTop(Transform canvas)
    {
        GameObject loading = Picture("Loading", canvas, 0, 0, Screen.width, Screen.height).gameObject;
        Ui("ShopCanvas", canvas, 0, 0, Screen.width, Screen.height);
        return loading;
    }

    /// <summary>
    /// The scene lock: ModuleUI over the game, on a canvas of its own above the scene.
    /// </summary>
    static void SceneLock(BaseLayer game, string sceneName)
    {
        Transform lockCanvas = Canvas("CanvasLock", 100);
        Button map = Btn("btnMap", lockCanvas, -400, 220, 100, 60, b => SceneManager.LoadScene("Map"));
        map.gameObject.SetActive(false);
        ModuleUI moduleUI = new GameObject("ModuleUI").AddComponent<ModuleUI>();
        moduleUI.game = game;
        moduleUI.btnMap = map.gameObject;
        moduleUI.sceneName = sceneName;
    }

    /// <summary>
    /// The photo dialog: its photo starts as a blank placeholder, and a close button hides it.
    /// </summary>
    static GameObject PhotoPreview(Transform canvas)
    {
        RectTransform dialog = Ui("PhotoPreview", canvas, 0, 0, 600, 400, typeof(Image), typeof(ShareUI));
        Image photo = Picture("photo", Picture("bg", dialog, 0, 20, 560, 320).transform, 0, 0, 540, 300);
        photo.sprite = Blank("photo placeholder");
        // The placeholder is the project's art, an asset, as in the scene.
        Resources.Register("ui/photo placeholder", photo.sprite.texture);
        Btn("btnClose", dialog, 260, 170, 60, 60, b => dialog.gameObject.SetActive(false));
        dialog.gameObject.SetActive(false);
        return dialog.gameObject;
    }

    static Capturer Capturer()
    {
        GameObject go = Obj("Capturer", null, 0, 0, typeof(Camera), typeof(Capturer));
        go.transform.position = new Vector3(0, 0, -10);
        return go.GetComponent<Capturer>();
    }

    /// <summary>
    /// A side box hidden at the left, as the game slides its boxes in from there.
    /// </summary>
    static RectTransform SideBox(string name, Transform canvas)
    {
        return Anchor(Ui(name, canvas, -1000, 0, 140, 500), 0, 0.5f);
    }

    /// <summary>
    /// A list's view and its content, laid out in cells from the top.
    /// </summary>
    static RectTransform List(string view, string content, Transform box, float width, float height, Vector2 cell)
    {
        RectTransform rect = Ui(view, box, 0, 0, width, height);
        RectTransform items = Anchor(Ui(content, rect, 0, 0, width, height, typeof(GridLayoutGroup)), 0.5f, 1);
        GridLayoutGroup grid = items.GetComponent<GridLayoutGroup>();
        grid.cellSize = cell;
        grid.spacing = new Vector2(10, 10);
        return items;
    }

    /// <summary>
    /// The inactive template of a list item: an image with its icon.
    /// </summary>
    static Transform ScrollItem(Transform parent)
    {
        RectTransform item = Ui("ScrollItem", parent, 0, 0, 100, 100, typeof(Image));
        Picture("Icon", item, 0, 0, 80, 80).raycastTarget = false;
        item.gameObject.SetActive(false);
        return item;
    }

    /// <summary>
    /// Toggles of one group, named as the sorts, in the list content.
    /// </summary>
    static void SortToggles(Transform parent, Action<GameObject> onChange, params string[] names)
    {
        ToggleGroup group = parent.gameObject.AddComponent<ToggleGroup>();
        foreach (string name in names)
        {
            Toggle toggle = Ui(name, parent, 0, 0, 100, 60, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            toggle.group = group;
            if (onChange != null) toggle.onValueChanged.AddListener(on => onChange(toggle.gameObject));
        }
    }

    /// <summary>
    /// The score bar of the top items: slider, label and the star that scores fly to.
    /// </summary>
    static void ScoreBar(Transform top, out GameObject slider, out GameObject label, out GameObject star)
    {
        slider = Part<Slider>("ScoreSlider", top, 200, 0, 200, 20).gameObject;
        label = Part<Text>("ScoreLabel", top, 330, 0, 80, 30).gameObject;
        label.GetComponent<Text>().text = "0/100";
        star = Picture("ScoreStar", top, 400, 0, 40, 40).gameObject;
    }

    /// <summary>
    /// The top bar, anchored at the screen's top and hidden above it until ShowTopItems.
    /// </summary>
    static RectTransform TopItems(Transform canvas, Action map, Action photo)
    {
        RectTransform top = Ui("TopItems", canvas, 0, 200, Screen.width, 80);
        top.anchorMin = top.anchorMax = top.pivot = new Vector2(0.5f, 1);
        Btn("btnMap", top, -420, 0, 80, 60, b => map());
        Btn("btnPhoto", top, 80, 0, 80, 60, b => photo());
        return top;
    }

    // Characters ---------------------------------------------------------------------------------

    static readonly string[] meshSlots = { "brow", "face_front", "pupils", "mouth_up", "mouth_down", "blusher", "body_1" };
    static readonly string[] frameSlots =
    {
        "eyelash_front", "eyelid", "forearm_l", "forearm_r", "arm_l", "arm_r", "foreleg_l", "foreleg_r", "leg_l", "leg_r", "hip",
        "lace_l_1", "lace_l_2", "lace_l_3", "lace_r_1", "lace_r_2", "lace_r_3",
        "shoes_l_1", "shoes_l_2", "shoes_l_3", "shoes_r_1", "shoes_r_2", "shoes_r_3"
    };

    /// <summary>
    /// Heights of the face's slots over the character's feet.
    /// </summary>
    static readonly Dictionary<string, float> slotHeights = new Dictionary<string, float>
    {
        { "brow", 3.6f }, { "eyelash_front", 3.3f }, { "eyelid", 3.3f }, { "pupils", 3.3f }, { "face_front", 3.8f },
        { "blusher", 2.9f }, { "mouth_up", 2.6f }, { "mouth_down", 2.45f }, { "body_1", 1f }
    };

    static RuntimeAnimatorController leadClips;
    static RuntimeAnimatorController girlClips;

    /// <summary>
    /// The lead girl's animation clips, made once, as assets are: their events stay with them.
    /// </summary>
    static RuntimeAnimatorController LeadClips()
    {
        if (leadClips != null) return leadClips;
        var clips = new List<AnimationClip>();
        for (int h = 1; h <= 12; h++)
        {
            clips.Add(new AnimationClip("meangirl_lead_feedback1_hairstyle" + h, 1.5f));
            clips.Add(new AnimationClip("meangirl_lead_feedback2_hairstyle" + h, 1.5f));
            if (h > 6) continue;
            clips.Add(new AnimationClip("meangirl_lead_breath_hairstyle" + h, 2f));
            clips.Add(new AnimationClip("meangirl_lead_breath_closeeye_hairstyle" + h, 2f));
            for (int d = 1; d <= 12; d++) clips.Add(new AnimationClip("meangirl_lead_dancing_" + d.ToString("D3") + "_hairstyle" + h, 3f));
        }
        return leadClips = new RuntimeAnimatorController(clips.ToArray());
    }

    /// <summary>
    /// The clips that the dark and the red girl share.
    /// </summary>
    static RuntimeAnimatorController GirlClips()
    {
        if (girlClips != null) return girlClips;
        var clips = new List<AnimationClip>
        {
            new AnimationClip("meangirl_dark_breath", 2f),
            new AnimationClip("meangirl_dark_makeup", 2f),
            new AnimationClip("meangirl_dark_stage", 2f),
            new AnimationClip("meangirl_dark_street", 2f)
        };
        for (int d = 1; d <= 12; d++) clips.Add(new AnimationClip("meangirl_dark_dancing_" + d.ToString("D3"), 3f));
        return girlClips = new RuntimeAnimatorController(clips.ToArray());
    }

    /// <summary>
    /// A character as the skeleton plug-in lays one out: an armature with an animator, and the
    /// display of each slot at slots/&lt;slot&gt;/&lt;slot&gt;.
    /// </summary>
    static GameObject Character(string name, Transform parent, float x, float y, RuntimeAnimatorController clips)
    {
        GameObject go = Obj(name, parent, x, y, typeof(Armature), typeof(Animator));
        go.GetComponent<Animator>().runtimeAnimatorController = clips;
        Transform slots = Obj("slots", go.transform, 0, 0).transform;
        foreach (string slot in meshSlots) Slot(slots, slot, typeof(SpriteMesh));
        foreach (string slot in frameSlots) Slot(slots, slot, typeof(SpriteFrame));
        Obj("face_half", slots.Find("face_front"), 0, 0, typeof(SpriteFrame));
        Transform hair = Obj("hair1_front", slots, 0, 3.5f).transform;
        for (int i = 1; i <= 6; i++) Obj("hair" + i + "_front", hair, 0, 0, typeof(SpriteFrame)).SetActive(i == 1);
        return go;
    }

    static void Slot(Transform slots, string name, Type display)
    {
        float y;
        slotHeights.TryGetValue(name, out y);
        Obj(name, Obj(name, slots, 0, y).transform, 0, 0, display);
    }

    /// <summary>
    /// A mean girl who talks: her dialog bubble hangs over her, hidden.
    /// </summary>
    static Animator TalkingGirl(string name, float x, out GameObject dialog)
    {
        GameObject girl = Obj(name, null, x, -2, typeof(SpriteRenderer), typeof(Animator));
        girl.GetComponent<Animator>().runtimeAnimatorController = GirlClips();
        dialog = Obj("dialog", girl.transform, 1, 4, typeof(SpriteRenderer));
        dialog.SetActive(false);
        return girl.GetComponent<Animator>();
    }
}
