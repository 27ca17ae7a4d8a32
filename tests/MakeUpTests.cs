/*
 * Drives the MakeUp scene with clicks, drags and single engine frames. It checks how picks land on
 * the girl's slots and how a stroke applies them. It also covers scoring, sort ticks, item and
 * scene locks, and the photo, and checks that the MakeupShow scene redraws the stored choices.
 * Unlike the graffiti data, the makeup data stores the item index itself: item 3 is stored as 3
 * and item 0 as 0. Each test builds a fresh scene and waits until the sort box is in. It then
 * opens a sort and waits for its item box, and reads a slot's texture name whether a SpriteMesh or
 * a SpriteFrame draws it.
 */
using System.IO;
using Bones2D;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MakeUpTests
{
    const string Sort = "Canvas/SortBox/SortScrollRect/Sort/";
    const string Items = "Canvas/ItemBox/ScrollRect/Items/";
    const string Brow = "meangirl_lead/slots/brow/brow";

    /// <summary>
    /// The loading cover and the mean girl's speech have passed; the sort box is in.
    /// </summary>
    static void Start()
    {
        Play.Scene("MakeUp");
        Play.Wait(5);
    }

    static void Open(string sort)
    {
        Play.Click(Sort + sort);
        Play.Wait(3);
    }

    static string Texture(string path)
    {
        SpriteMesh mesh = Play.Get<SpriteMesh>(path);
        // A slot is drawn by a SpriteMesh or else a SpriteFrame; the null test uses Unity's object
        // comparison, so a slot with no SpriteMesh falls through to its frame.
        return mesh != null ? mesh.texture.name : Play.Get<SpriteFrame>(path).texture.name;
    }

    [Fact]
    public void APickIsPaintedOntoItsSlotANewStrokeClearsItAndItemZeroResetsIt()
    {
        Start();
        Open("brow");
        // Picks brow 1 and draws one stroke across the brow; the slot then shows brow_01 and the
        // data records 1.
        Play.Click(Items + "1");
        Play.Wait(1);
        Play.Drag(588, 351, 520, 356, 610, 356);
        Assert.Equal("game/Stage1/brow_01.png", Texture(Brow));
        Assert.Equal(1, GameData.instance.GetMakeupData()["brow"]);

        Play.Click(Items + "2");
        Play.Wait(1);
        // A new pick shows only after a stroke: after the press and one frame the slot is blanked,
        // and it shows brow_02 once the stroke has passed both points and been released.
        Engine.MouseMove(588, 356);
        Engine.MouseDown();
        Engine.Step();
        Assert.Equal("game/blank.png", Texture(Brow));
        Engine.MouseMove(520, 356);
        Engine.Step();
        Engine.MouseMove(610, 356);
        Engine.Step();
        Engine.MouseUp();
        Engine.Step();
        Assert.Equal("game/Stage1/brow_02.png", Texture(Brow));

        // Item 0 applies at once without a stroke, resetting the slot to brow_00 and the record to
        // 0.
        Play.Click(Items + "0");
        Assert.Equal("game/Stage1/brow_00.png", Texture(Brow));
        Assert.Equal(0, GameData.instance.GetMakeupData()["brow"]);
        // Closing the sort after the reset must log no message containing Exception, and the brow
        // tool is hidden afterwards.
        var log = Play.Logged(() =>
        {
            Play.Click("Canvas/ItemBox/btnOk");
            Play.Wait(1.1f);
        });
        Assert.DoesNotContain(log, m => m.Contains("Exception"));
        Assert.False(Play.Find("tool/brow").activeSelf);
    }

    [Fact]
    public void AStrokeFinishesItsPartOnceThoughTheButtonStaysDown()
    {
        const string Eyeshadow = "meangirl_lead/slots/eyelash_front/eyelash_front/eyeshadow(Clone)";
        Start();
        Open("eyeshadow");
        Play.Click(Items + "1");
        Play.Wait(1);
        // Presses and moves through two points, one frame each, without letting go, so the stroke
        // finishes while the button is still down.
        Engine.MouseMove(588, 297);
        Engine.MouseDown();
        Engine.Step();
        Engine.MouseMove(520, 340);
        Engine.Step();
        Engine.MouseMove(610, 340);
        Engine.Step();
        Sprite done = Play.Get<SpriteRenderer>(Eyeshadow).sprite;
        Assert.Equal("game/Stage1/eyeshadow_01.png", done.name);
        // One more frame with the button down must keep the very same Sprite object, so the
        // finished part is not applied again.
        Engine.Step();
        Assert.Same(done, Play.Get<SpriteRenderer>(Eyeshadow).sprite);
        Engine.MouseUp();
    }

    [Fact]
    public void EveryThirdPickFliesAStarThatScoresTenUpToAHundredAndTheGirlAnswers()
    {
        Start();
        Open("pupil");
        Animator lead = Play.Get<Animator>("meangirl_lead");
        // Three picks followed by 1.5 s leave the score at 0. The fourth pick starts a feedback
        // clip on the lead at once, and 1.5 s later the score shows 10 and the lead is back on its
        // breath clip.
        Play.Click(Items + "1");
        Play.Click(Items + "0");
        Play.Click(Items + "2");
        Play.Wait(1.5f);
        Assert.Equal("0/100", Play.Get<Text>("Canvas/TopItems/ScoreLabel").text);
        Play.Click(Items + "1");
        Assert.StartsWith("meangirl_lead_feedback", lead.currentClip.name);
        Play.Wait(1.5f);
        Assert.Equal("10/100", Play.Get<Text>("Canvas/TopItems/ScoreLabel").text);
        Assert.Equal("meangirl_lead_breath_hairstyle1", lead.currentClip.name);
        Assert.False(GameData.instance.star);

        // Thirty more picks take the score to its cap: label 100/100 and slider 1. Only now is the
        // star flag set.
        for (int i = 0; i < 30; i++) Play.Click(Items + "1");
        Play.Wait(1.5f);
        Assert.Equal("100/100", Play.Get<Text>("Canvas/TopItems/ScoreLabel").text);
        Assert.Equal(1f, Play.Get<Slider>("Canvas/TopItems/ScoreSlider").value);
        Assert.True(GameData.instance.star);
    }

    [Fact]
    public void OkTicksTheOpenedSortsAndOnceAllAreOpenedTheLevelEndsAtTheMap()
    {
        Start();
        // == binds tighter than ^, so this asserts that exactly one of the two other girls is
        // present.
        Assert.True(GameObject.Find("meangirl_dark") == null ^ GameObject.Find("meangirl_red") == null);
        string[] sorts = { "brow", "eyeline", "eyeshadow", "eyelash", "blusher", "mouth", "pupil", "hair" };
        foreach (string sort in sorts)
        {
            // The level button must stay hidden until every sort in the list has been closed with
            // OK.
            Assert.False(Play.Find("Canvas/BtnLevelOk").activeSelf);
            Open(sort);
            if (sort == "hair")
            {
                // Hair item 2 swaps the front hair objects and switches the lead's breath clip to
                // the hairstyle2 one.
                Play.Click(Items + "2");
                Assert.True(Play.Find("meangirl_lead/slots/hair1_front/hair2_front").activeSelf);
                Assert.False(Play.Find("meangirl_lead/slots/hair1_front/hair1_front").activeSelf);
                Assert.Equal("meangirl_lead_breath_hairstyle2", Play.Get<Animator>("meangirl_lead").currentClip.name);
            }
            Play.Click("Canvas/ItemBox/btnOk");
            Play.Wait(1.5f);
            Assert.True(Play.Find(Sort + sort + "/tick").activeSelf);
        }
        // After the eighth tick, the level ends as eBeauty and the MakeUp object is gone.
        // GameObject.Find is used here because it returns null instead of failing.
        Play.Click("Canvas/BtnLevelOk");
        Assert.Equal(LevelupType.eBeauty, GameData.instance.levelupType);
        Assert.True(GameObject.Find("MakeUp") == null);
    }

    [Fact]
    public void ALockedItemIsRefusedWithItsPromptUntilTheStoreGrantsIt()
    {
        Start();
        Open("brow");
        // Two presses of btnTop, each given 1.6 s to scroll, bring item 3 fully into view; the
        // next test shows that a click before this is ignored.
        Play.Click("Canvas/ItemBox/btnTop");
        Play.Wait(1.6f);
        Play.Click("Canvas/ItemBox/btnTop");
        Play.Wait(1.6f);
        Assert.NotNull(Play.Find(Items + "3/ItemLock(Clone)"));
        Play.Click(Items + "3");
        // Without a purchase, the unlock button leaves the prompt open and nothing is recorded for
        // brow.
        Play.Click("Canvas/ShopCanvas/UnlockPop(Clone)/btnUnlock");
        Assert.NotNull(Play.Find("Canvas/ShopCanvas/UnlockPop(Clone)"));
        Assert.False(GameData.instance.GetMakeupData().ContainsKey("brow"));

        // After the store grants the item, the same button closes the prompt, drops the lock and
        // records the pick as 3. Absences are checked with Scenes.Find, because Play.Find fails on
        // a missing object.
        StoreService.GrantForTest("eMakeupBrow_3");
        Play.Click("Canvas/ShopCanvas/UnlockPop(Clone)/btnUnlock");
        Assert.Null(Scenes.Find("Canvas/ShopCanvas/UnlockPop(Clone)"));
        Assert.Null(Scenes.Find(Items + "3/ItemLock(Clone)"));
        Assert.Equal(3, GameData.instance.GetMakeupData()["brow"]);
    }

    [Fact]
    public void APartlyHiddenItemIsNotAppliedUntilTheListIsScrolled()
    {
        Start();
        Open("eyelash");
        // Item 3 is still partly out of view, so this click records nothing.
        Play.Click(Items + "3");
        Assert.False(GameData.instance.GetMakeupData().ContainsKey("eyelash"));
        Play.Click("Canvas/ItemBox/btnTop");
        Play.Wait(1.6f);
        Play.Click("Canvas/ItemBox/btnTop");
        Play.Wait(1.6f);
        Play.Click(Items + "3");
        Assert.Equal(3, GameData.instance.GetMakeupData()["eyelash"]);
    }

    [Fact]
    public void ThePhotoIsSavedAtTheSharePathAndShownInThePreview()
    {
        Start();
        Texture2D placeholder = Play.Get<Image>("Canvas/PhotoPreview/bg/photo").sprite.texture;
        Play.Click("Canvas/TopItems/btnPhoto");
        Assert.True(placeholder);
        // The photo is written to the share path as a PNG, checked by its first four signature
        // bytes, and ShareUI holds that same path.
        string path = GameData.instance.getPhotoSaveToSharePath();
        byte[] png = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        Assert.Equal(path, Play.Get<ShareUI>("Canvas/PhotoPreview").shareImgPath);
        Assert.True(Play.Find("Canvas/PhotoPreview").activeSelf);
        // The shown photo is a new texture named photo; taking a second photo after closing the
        // preview destroys it, so its Unity bool turns false.
        Texture2D photo = Play.Get<Image>("Canvas/PhotoPreview/bg/photo").sprite.texture;
        Assert.Equal("photo", photo.name);
        Play.Wait(1);
        Play.Click("Canvas/PhotoPreview/btnClose");
        Play.Click("Canvas/TopItems/btnPhoto");
        Assert.False(photo);
    }

    [Fact]
    public void ALockedSceneShowsItsPromptAndStartsOnceUnlocked()
    {
        // setUp runs before the scene's scripts start, so the module starts as the Trainning
        // scene, which shows the lock canvas.
        Play.Scene("MakeUp", () => Play.Get<ModuleUI>("ModuleUI").sceneName = "Trainning");
        Play.Wait(5);
        Assert.True(Play.Find("CanvasLock/btnMap").activeSelf);
        // Engine.Click returns false for a refused click; the sort stays blocked both before and
        // after an unlock press without a purchase.
        Assert.False(Engine.Click(Play.Find(Sort + "brow")));
        Play.Click("CanvasLock/UnlockPop(Clone)/btnUnlock");
        Assert.False(Engine.Click(Play.Find(Sort + "brow")));

        // Once eShop_3 is granted, the unlock press lifts the lock within 1.1 s, and the brow sort
        // accepts a click, which Play.Click asserts.
        StoreService.GrantForTest("eShop_3");
        Play.Click("CanvasLock/UnlockPop(Clone)/btnUnlock");
        Play.Wait(1.1f);
        Assert.False(Play.Find("CanvasLock/btnMap").activeSelf);
        Play.Click(Sort + "brow");
    }

    [Fact]
    public void TheShowReplaysEveryMakeupChoice()
    {
        // The choices are written into GameData in setUp, before the show scene's scripts start,
        // so it draws them from its first frames.
        Play.Scene("MakeupShow", () =>
        {
            foreach (var pick in new[] { ("brow", 2), ("eyeline", 1), ("eyeshadow", 3), ("eyelash", 1), ("blusher", 2), ("mouth", 3), ("pupil", 1) })
            {
                GameData.instance.SetMakeup(pick.Item1, pick.Item2);
            }
        });
        Play.Wait(0.5f);
        const string slots = "meangirl_lead/slots/";
        // Each slot shows the asset numbered by its stored index, e.g. brow 2 gives brow_02; mouth
        // 3 sets both the upper and the lower mouth textures.
        Assert.Equal("game/Stage1/brow_02.png", Texture(slots + "brow/brow"));
        Assert.Equal("game/Stage1/eyelash_01.png", Texture(slots + "eyelash_front/eyelash_front"));
        Assert.Equal("game/Stage1/blusher_02.png", Texture(slots + "blusher/blusher"));
        Assert.Equal("game/Stage1/mouth_u_03.png", Texture(slots + "mouth_up/mouth_up"));
        Assert.Equal("game/Stage1/mouth_d_03.png", Texture(slots + "mouth_down/mouth_down"));
        Assert.Equal("game/Stage1/pupil_01.png", Texture(slots + "pupils/pupils"));
        // Eyeline and eyeshadow are cloned sprite renderers under the eye slots; eyeshadow 3
        // appears on both the open-eye clone and the eyelid clone.
        Assert.Equal("game/Stage1/eyeline_01.png", Play.Get<SpriteRenderer>(slots + "eyelash_front/eyelash_front/eyeline(Clone)").sprite.name);
        Assert.Equal("game/Stage1/eyeshadow_03.png", Play.Get<SpriteRenderer>(slots + "eyelash_front/eyelash_front/eyeshadow(Clone)").sprite.name);
        Assert.Equal("game/Stage1/eyeshadow_03.png", Play.Get<SpriteRenderer>(slots + "eyelid/eyelid/eyeshadowClose(Clone)").sprite.name);
    }
}
