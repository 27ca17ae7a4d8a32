/*
 * Builds the makeup stage, the makeup show and the dress-up scene. MakeUp registers the common
 * assets and an icon set for each makeup sort. It then builds the lead girl with the cached lead
 * clips, adds her player with its canvas prefabs, and adds the two talking girls and the tool set.
 * It ends with the sort box, the item box and the scene lock. MakeupPlayer and PaintCanvas
 * register every part prefab in Resources under Prefabs/makeup/. MakeupShow and DressUp reuse
 * Character and LeadClips, so all three scenes share one controller and its clips.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The eight sorts, in toggle order. They name both the icon sets and the sort toggles.
    /// </summary>
    static readonly string[] makeupSorts = { "brow", "eyeline", "eyeshadow", "eyelash", "blusher", "mouth", "pupil", "hair" };

    /// <summary>
    /// The makeup stage: the lead girl (MakeupPlayer) with her painting canvases, two mean girls,
    /// the tools, the sort and item boxes, and the scene lock.
    /// </summary>
    static void MakeUp()
    {
        CommonAssets();
        foreach (string sort in makeupSorts)
        {
            // The hair set is named hair1 to hair3. The others use two digits, so "brow" gives
            // ui/UIicon/1/brow_01 to brow_03.
            Icons(sort == "hair" ? "ui/UIicon/1/hair{0}" : "ui/UIicon/1/" + sort + "_{0:D2}", 1, 3);
        }
        MainCamera();
        MakeUp makeUp = new GameObject("MakeUp").AddComponent<MakeUp>();

        GameObject lead = Character("meangirl_lead", null, 0, -2, LeadClips());
        makeUp.leadGirl = lead.GetComponent<Animator>();
        makeUp.player = MakeupPlayer(lead, true);
        FeedbackEvent feedback = lead.AddComponent<FeedbackEvent>();
        // The lambda captures lead, so OnFeedbackEnd receives the lead girl whenever her feedback
        // ends.
        feedback.onEnd.AddListener(() => makeUp.OnFeedbackEnd(lead));
        makeUp.darkGirl = TalkingGirl("meangirl_dark", -12, out makeUp.dialogDark);
        makeUp.redGirl = TalkingGirl("meangirl_red", -12, out makeUp.dialogRed);

        Transform tools = Obj("tool", null, 0, 0).transform;
        float y = 1.5f;
        // Only six sorts get a tool; pupil and hair have none.
        foreach (string sort in new[] { "brow", "eyeline", "eyeshadow", "eyelash", "blusher", "mouth" })
        {
            // Tools wait off screen right with a 1 × 0.5 collider. From y = 1.5 they step down by
            // 0.5 to -1, and every tool starts inactive.
            GameObject tool = Body(sort, tools, 11, y, 1f, 0.5f, typeof(SpriteDrag), typeof(DynamicAsset));
            tool.transform.SetLocalPosZ(-1);
            Obj("light", tool.transform, 0, 0, typeof(SpriteRenderer)).SetActive(false);
            Obj("nib", tool.transform, -0.6f, 0);
            tool.SetActive(false);
            y -= 0.5f;
        }
        makeUp.tool = tools;
        makeUp.finger = Obj("finger", null, 0, 0, typeof(SpriteRenderer));
        makeUp.finger.SetActive(false);
        makeUp.capturer = Capturer();
        // Unlike in the graffiti stage, the capturer starts inactive.
        makeUp.capturer.gameObject.SetActive(false);

        Transform canvas = Canvas("Canvas", 0);
        makeUp.topItems = TopItems(canvas, makeUp.OnBtnMap, makeUp.OnBtnTakePhoto);
        ScoreBar(makeUp.topItems, out makeUp.scoreSlider, out makeUp.scoreLabel, out makeUp.scoreStar);

        RectTransform sortBox = SideBox("SortBox", canvas);
        makeUp.sortBox = sortBox;
        makeUp.sortParent = List("SortScrollRect", "Sort", sortBox, 120, 460, new Vector2(100, 45));
        // The sort list is also stored as the sort items' parent, so both fields hold the same
        // transform.
        makeUp.sortItemsParent = makeUp.sortParent;
        makeUp.sortScrollRect = makeUp.sortParent.parent;
        SortToggles(makeUp.sortParent, null, makeupSorts);
        Btn("btnTop", sortBox, 0, 230, 60, 30, makeUp.OnBtnTop);
        Btn("btnBottom", sortBox, 0, -230, 60, 30, makeUp.OnBtnBottom);

        RectTransform itemBox = SideBox("ItemBox", canvas);
        makeUp.itemBox = itemBox;
        makeUp.itemsParent = List("ScrollRect", "Items", itemBox, 120, 400, new Vector2(100, 100));
        makeUp.scrollRect = makeUp.itemsParent.parent;
        makeUp.scrollItem = ScrollItem(canvas);
        // The item box's scroll buttons share their handlers with the sort box's.
        Btn("btnTop", itemBox, 0, 230, 60, 30, makeUp.OnBtnTop);
        Btn("btnBottom", itemBox, 0, -230, 60, 30, makeUp.OnBtnBottom);
        makeUp.btnSortOk = Btn("btnOk", itemBox, 170, -200, 60, 40, makeUp.OnOk);

        makeUp.btnOk = Btn("BtnLevelOk", canvas, 380, -220, 120, 60, b => { });
        makeUp.btnOk.gameObject.SetActive(false);
        makeUp.photoPreView = PhotoPreview(canvas);
        makeUp.loading = AddTop(canvas);
        SceneLock(makeUp, "MakeUp");
    }

    /// <summary>
    /// The lead girl's player, with her makeup parts as prefabs: painting canvases, or sprites
    /// that show a chosen image.
    /// </summary>
    static MakeupPlayer MakeupPlayer(GameObject lead, bool canDraw)
    {
        MakeupPlayer player = lead.AddComponent<MakeupPlayer>();
        player.armature = lead.GetComponent<Bones2D.Armature>();
        player.canDraw = canDraw;
        // At 64 pixels a unit, the brow canvas of 64 × 32 spans 1 × 0.5 world units, and the 96 ×
        // 24 one spans 1.5 × 0.375.
        player.browCanvasPrefab = PaintCanvas("browCanvas", 64, 32);
        player.eyelinePrefab = PaintCanvas("eyeline", 64, 16);
        player.eyeshadowCanvasPrefab = PaintCanvas("eyeshadowCanvas", 64, 24);
        player.eyelashPrefab = PaintCanvas("eyelash", 64, 16);
        player.brusherPrefab = PaintCanvas("brusher", 96, 24);
        player.mouthTopPrefab = PaintCanvas("mouthTop", 48, 16);
        player.mouthBottomPrefab = PaintCanvas("mouthBottom", 48, 16);
        // Besides the painting canvas, eyeshadow also has plain sprite prefabs for open and closed
        // eyes.
        player.eyeshadowPrefab = Prefab("Prefabs/makeup/eyeshadow", typeof(SpriteRenderer), typeof(DynamicAsset));
        player.eyeshadowClosePrefab = Prefab("Prefabs/makeup/eyeshadowClose", typeof(SpriteRenderer), typeof(DynamicAsset));
        return player;
    }

    /// <summary>
    /// A painting canvas prefab of width × height pixels, 64 to a world unit.
    /// </summary>
    static GameObject PaintCanvas(string name, int width, int height)
    {
        // Prefab registers the object under this path and names it after the last segment, e.g.
        // "browCanvas".
        GameObject canvas = Prefab("Prefabs/makeup/" + name, typeof(RenderTexturePainter), typeof(PaintCompleteChecker));
        RenderTexturePainter painter = canvas.GetComponent<RenderTexturePainter>();
        painter.canvasWidth = width;
        painter.canvasHeight = height;
        painter.pixelsPerUnit = 64;
        // These canvases use a pen radius of 10, against 12 for the graffiti painters.
        painter.penRadius = 10;
        return canvas;
    }

    /// <summary>
    /// The makeup show: the lead girl, on whom MakeupShow replays GameData's makeup.
    /// </summary>
    static void MakeupShow()
    {
        // No common assets, UI or lock here; only the camera, the lead and her show prefabs.
        MainCamera();
        GameObject lead = Character("meangirl_lead", null, 0, -2, LeadClips());
        MakeupShow show = lead.AddComponent<MakeupShow>();
        show.armature = lead.GetComponent<Bones2D.Armature>();
        // The show's parts live under Prefabs/show/ and are sprites, not painters.
        show.eyelinePrefab = Prefab("Prefabs/show/eyeline", typeof(SpriteRenderer), typeof(DynamicAsset));
        show.eyeshadowPrefab = Prefab("Prefabs/show/eyeshadow", typeof(SpriteRenderer), typeof(DynamicAsset));
        show.eyeshadowClosePrefab = Prefab("Prefabs/show/eyeshadowClose", typeof(SpriteRenderer), typeof(DynamicAsset));
    }

    /// <summary>
    /// The dress-up player, which dresses the girl in GameData's dress-up choices, behind the
    /// dress-up scene's lock.
    /// </summary>
    static void DressUp()
    {
        CommonAssets();
        MainCamera();
        GameObject girl = Character("meangirl_lead", null, 0, -2, LeadClips());
        DressupPlayer player = girl.AddComponent<DressupPlayer>();
        player.armature = girl.GetComponent<Bones2D.Armature>();
        player.needAddCloth = true;
        // One type array serves all eleven prefabs below; each Prefab call makes its own object
        // with those components.
        Type[] sprite = { typeof(SpriteRenderer), typeof(DynamicAsset) };
        player.clothPrefab = Prefab("Prefabs/dress/cloth", sprite);
        player.clothLeftForeArmPrefab = Prefab("Prefabs/dress/clothLeftForeArm", sprite);
        player.clothRightForeArmPrefab = Prefab("Prefabs/dress/clothRightForeArm", sprite);
        player.clothLeftArmPrefab = Prefab("Prefabs/dress/clothLeftArm", sprite);
        player.clothRightArmPrefab = Prefab("Prefabs/dress/clothRightArm", sprite);
        player.hatFrontPrefab = Prefab("Prefabs/dress/hatFront", sprite);
        player.hatHalfPrefab = Prefab("Prefabs/dress/hatHalf", sprite);
        player.leftWSPrefab = Prefab("Prefabs/dress/leftWS", sprite);
        player.rightWSPrefab = Prefab("Prefabs/dress/rightWS", sprite);
        player.frontRingPrefab = Prefab("Prefabs/dress/frontRing", sprite);
        player.halfRingPrefab = Prefab("Prefabs/dress/halfRing", sprite);
        // A plain canvas with no UI of its own; the lock builds its button on its own canvas.
        Canvas("Canvas", 0);
        SceneLock(player, "DressUp");
    }
}
