/*
 * Builds the graffiti stage and the graffiti show from the shared building blocks. Graffiti first
 * registers the common assets and blank icons in Resources. It then creates the Graffiti component
 * and hangs the world objects under it: the wall with its spray canvas and sprites, the dirt, the
 * tools, the trash and the girl. It sets each into a Graffiti field and joins the collider events
 * to its handlers, then builds the UI boxes on one canvas and ends with the scene lock on a canvas
 * of its own. Dirt and Draggable wrap Painter and Body, and GraffitiShow builds only the wall and
 * its three children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The graffiti stage: the wall with its spray canvas, the dirt that the tools clean off, the
    /// trash and its can, the red girl, the deco boxes and the scene lock.
    /// </summary>
    static void Graffiti()
    {
        CommonAssets();
        // Registers twelve blank icons, c_1 through c_12.
        Icons("ui/UIicon/3/c_{0}", 1, 12);
        // Registers three sets of four, graffiti_1_1 through graffiti_3_4.
        for (int n = 1; n <= 3; n++) Icons("ui/UIicon/3/graffiti_" + n + "_{0}", 1, 4);
        Icons("ui/UIicon/3/pattern_{0}", 1, 3);
        // This range starts at 2, so only aerosol_2 to aerosol_4 are registered.
        Icons("ui/UIicon/3/aerosol_{0}", 2, 4);
        MainCamera();
        Graffiti graffiti = new GameObject("Graffiti").AddComponent<Graffiti>();

        Transform wall = Obj("wall", null, 0, 0, typeof(SpriteRenderer)).transform;
        graffiti.wall = wall.gameObject;
        // At 32 pixels a unit, the 256 × 160 spray canvas covers 8 × 5 world units, centred 1.5
        // units above the wall's origin.
        graffiti.aerosolPainter = Painter("aerosol", wall, 0, 1.5f, 256, 160);
        graffiti.graffiti = Obj("graffiti", wall, -1.5f, 1.5f, typeof(SpriteRenderer), typeof(DynamicAsset));
        graffiti.pattern = Obj("pattern", wall, 2.5f, 1.5f, typeof(SpriteRenderer), typeof(DynamicAsset));
        // Sits at the graffiti sprite's position with a 3 × 2 collider, so a tool dragged over the
        // old graffiti raises its enter and exit events.
        graffiti.oldGraffiti = Body("oldGraffiti", wall, -1.5f, 1.5f, 3, 2, typeof(ColliderEvent));
        // The water overlay starts fully transparent (alpha 0), so it is present but unseen.
        Obj("water", graffiti.oldGraffiti.transform, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        ColliderEvent onOld = graffiti.oldGraffiti.GetComponent<ColliderEvent>();
        // Each enter calls both OnClearIn and OnTowelIn, in that order, and each exit calls both
        // out handlers.
        onOld.onEnter.AddListener(graffiti.OnClearIn);
        onOld.onEnter.AddListener(graffiti.OnTowelIn);
        onOld.onExit.AddListener(graffiti.OnClearOut);
        onOld.onExit.AddListener(graffiti.OnTowelOut);
        // The broken-wall patches are children of the wall and move with it; the ash has no parent
        // and stays in world space.
        graffiti.brokwall = new[] { Dirt("brokwall_1", wall, -6, 2.5f), Dirt("brokwall_2", wall, -4, 2.5f) };
        graffiti.ash = new[] { Dirt("ash_1", null, -1, -3.5f), Dirt("ash_2", null, 1, -3.5f) };

        // The tools wait off screen right and slide in, one after another, to (2, -1).
        graffiti.cleaner = Draggable("cleaner", 11, -1);
        // The water particles sit half a unit left of the cleaner's centre.
        Obj("water", graffiti.cleaner.transform, -0.5f, 0, typeof(ParticleSystem));
        graffiti.towel = Draggable("towel", 11, -1);
        graffiti.brush = Draggable("brush", 11, -1);
        Obj("GriddleSugar", graffiti.brush.transform, -1, 0, typeof(Particle2DSystem));
        // Only the right-facing brush sprite starts active.
        Obj("left", graffiti.brush.transform, 0, 0, typeof(SpriteRenderer)).SetActive(false);
        Obj("right", graffiti.brush.transform, 0, 0, typeof(SpriteRenderer));
        // The nib lies on the same spot as the particle system, one unit left of the tool.
        Obj("nib", graffiti.brush.transform, -1, 0);
        // Only the mop, among the tools, also gets a DynamicAsset.
        graffiti.mop = Draggable("mop", 11, -1, typeof(DynamicAsset));
        Obj("GriddleSugar", graffiti.mop.transform, -1, 0, typeof(Particle2DSystem));
        Obj("nib", graffiti.mop.transform, -1, 0);
        graffiti.trash = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Places trash_1 at (0, -3.5) and trash_2 at (5, -3.5). Each has a hidden arrow one
            // unit above it.
            graffiti.trash[i] = Draggable("trash_" + (i + 1), i * 5, -3.5f);
            Obj("arrow", graffiti.trash[i].transform, 0, 1, typeof(SpriteRenderer)).SetActive(false);
        }
        // The trash can waits off screen left, at x = -11.
        graffiti.trashcan = Body("trashcan", null, -11, -3, 1.2f, 1.6f, typeof(ColliderEvent));
        graffiti.trashcan.GetComponent<ColliderEvent>().onEnter.AddListener(graffiti.OnOpenTrahcan);
        // The aerosol pen waits off screen right, at the same x as the tools.
        graffiti.aerosolPen = Obj("aerosolPen", null, 11, 0, typeof(SpriteRenderer), typeof(DynamicAsset));

        graffiti.redGirl = TalkingGirl("meangirl_red", -12, out graffiti.dialogRed);
        graffiti.finger = Obj("finger", null, 0, 0, typeof(SpriteRenderer));
        graffiti.finger.SetActive(false);
        graffiti.capturer = Capturer();

        Transform canvas = Canvas("Canvas", 0);
        graffiti.topItems = TopItems(canvas, graffiti.OnBtnMap, graffiti.OnBtnTakePhoto);
        ScoreBar(graffiti.topItems, out graffiti.scoreSlider, out graffiti.scoreLabel, out graffiti.scoreStar);

        RectTransform sortBox = SideBox("SortBox", canvas);
        graffiti.sortBox = sortBox;
        graffiti.sortParent = List("SortScrollRect", "Sort", sortBox, 120, 400, new Vector2(100, 60));
        // With a null handler, these toggles only join the group and get no listener of their own.
        SortToggles(graffiti.sortParent, null, "c", "graffiti", "pattern", "aerosol");

        RectTransform itemBox = SideBox("ItemBox", canvas);
        graffiti.itemBox = itemBox;
        graffiti.itemsParent = List("ScrollRect", "Items", itemBox, 120, 360, new Vector2(100, 100));
        // The view object ("ScrollRect") is the parent of the item grid that List returns.
        graffiti.scrollRect = graffiti.itemsParent.parent;
        Btn("btnTop", itemBox, 0, 230, 60, 30, graffiti.OnBtnTop);
        Btn("btnBottom", itemBox, 0, -230, 60, 30, graffiti.OnBtnBottom);
        graffiti.btnSortOk = Btn("btnOk", itemBox, 120, 200, 60, 40, graffiti.OnOk);

        // Anchored at the bottom middle of the canvas and placed 1000 pixels below it, out of
        // sight.
        RectTransform subItemBox = Anchor(Ui("SubItemBox", canvas, 0, -1000, 500, 120), 0.5f, 0);
        graffiti.subItemBox = subItemBox;
        graffiti.subItemsParent = List("SubScrollRect", "SubItems", subItemBox, 440, 110, new Vector2(100, 100));
        graffiti.subScrollRect = graffiti.subItemsParent.parent;
        // In this horizontal box the two scroll buttons sit at its left and right ends. They call
        // the same handlers as the item box's buttons.
        Btn("btnTop", subItemBox, -235, 0, 20, 60, graffiti.OnBtnTop);
        Btn("btnBottom", subItemBox, 235, 0, 20, 60, graffiti.OnBtnBottom);
        Btn("btnOk", subItemBox, 0, 85, 60, 40, graffiti.OnSubItemOk);
        graffiti.scrollItem = ScrollItem(canvas);

        // The click does nothing here, and the button starts hidden.
        graffiti.btnOk = Btn("BtnLevelOk", canvas, 380, -220, 120, 60, b => { });
        graffiti.btnOk.gameObject.SetActive(false);
        graffiti.photoPreView = PhotoPreview(canvas);
        // Made after all other canvas children, so the loading cover and the pop-up layer are
        // drawn over them.
        graffiti.loading = AddTop(canvas);
        SceneLock(graffiti, "Graffiti");
    }

    /// <summary>
    /// A painting canvas of width × height pixels, 32 to a world unit, with a pen of radius 12.
    /// </summary>
    static RenderTexturePainter Painter(string name, Transform parent, float x, float y, int width, int height)
    {
        RenderTexturePainter painter = Obj(name, parent, x, y, typeof(RenderTexturePainter)).GetComponent<RenderTexturePainter>();
        painter.canvasWidth = width;
        painter.canvasHeight = height;
        // With 32 pixels a unit, a canvas of width w spans w / 32 world units.
        painter.pixelsPerUnit = 32;
        painter.penRadius = 12;
        return painter;
    }

    /// <summary>
    /// Dirt that a tool paints clean: a 2 × 2 unit canvas with its checker.
    /// </summary>
    static GameObject Dirt(string name, Transform parent, float x, float y)
    {
        GameObject dirt = Painter(name, parent, x, y, 64, 64).gameObject;
        // Each dirt patch gets its own checker on the same object as its painter.
        dirt.AddComponent<PaintCompleteChecker>();
        return dirt;
    }

    /// <summary>
    /// What the player drags: a sprite with a 1 × 1 collider at z -1, so the pointer takes it
    /// over what it lies on.
    /// </summary>
    static GameObject Draggable(string name, float x, float y, params Type[] components)
    {
        // Body adds the SpriteRenderer and BoxCollider2D, so a draggable ends up with the caller's
        // types, SpriteDrag and those two.
        var types = new List<Type>(components) { typeof(SpriteDrag) };
        GameObject go = Body(name, null, x, y, 1, 1, types.ToArray());
        go.transform.SetLocalPosZ(-1);
        return go;
    }

    /// <summary>
    /// The graffiti show: the wall on which GraffitiShow replays GameData's graffiti and loads
    /// the saved spray picture.
    /// </summary>
    static void GraffitiShow()
    {
        // Unlike Graffiti, registers no icons and builds no UI, top bar or scene lock.
        MainCamera();
        CommonAssets();
        GraffitiShow show = new GameObject("GraffitiShow").AddComponent<GraffitiShow>();
        show.wall = Obj("wall", null, 0, 0, typeof(SpriteRenderer));
        show.graffiti = Obj("graffiti", show.wall.transform, -1.5f, 1.5f, typeof(SpriteRenderer), typeof(DynamicAsset));
        show.pattern = Obj("pattern", show.wall.transform, 2.5f, 1.5f, typeof(SpriteRenderer), typeof(DynamicAsset));
        // Here the aerosol layer is a plain sprite at the spray canvas's position, not a painter.
        show.aerosol = Obj("aerosol", show.wall.transform, 0, 1.5f, typeof(SpriteRenderer));
    }
}
