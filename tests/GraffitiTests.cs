/*
 * Plays the Graffiti scene with simulated drags and clicks, and checks its three stages in order.
 * First, the cleaning tools each start the next one. Then the decoration sorts tint the wall,
 * place sprites and record each pick. Last, the level's end saves the spray, and the GraffitiShow
 * scene rebuilds the wall from those saved picks. Every test starts from a fresh scene through
 * Play.Scene and waits out the intro. Steps are separated by fixed waits in seconds of engine
 * time, so a slower animation in the scene can make a later step run too early.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GraffitiTests
{
    /// <summary>
    /// Path prefixes to which a sort name or an item index is appended, e.g. Sort + "c" or Items +
    /// "0".
    /// </summary>
    const string Sort = "Canvas/SortBox/SortScrollRect/Sort/";
    const string Items = "Canvas/ItemBox/ScrollRect/Items/";

    static float Alpha(string path)
    {
        return Play.Get<SpriteRenderer>(path).color.a;
    }

    static float Progress(string path)
    {
        return Play.Get<PaintCompleteChecker>(path).Progress;
    }

    /// <summary>
    /// Each tool slides in to screen (588, 216) when the step before it is done.
    /// </summary>
    static void Clean()
    {
        // Drags the first tool onto the wall; the 4.5 s wait lets the water reach full alpha, as
        // the first test checks step by step.
        Play.Drag(588, 216, 399, 351);
        Play.Wait(4.5f);
        Play.Drag(588, 216, 399, 351);
        Play.Wait(4.5f);
        // A stroke across both broken wall patches, which brings each brokwall progress to at
        // least 0.5.
        Play.Drag(588, 216, 144, 425, 384, 425);
        Play.Wait(1.1f);
        // The first drag removes trash_1 within 2 s; the second comes from the item at x 750.
        Play.Drag(480, 81, 330, 108);
        Play.Drag(750, 81, 330, 108);
        Play.Wait(2.6f);
        // A rectangle stroke over the ash marks; once both ash progress values reach 0.5, the sort
        // box moves from x -1000 to 80.
        Play.Drag(588, 216, 414, 101, 654, 101, 654, 61, 414, 61);
        Play.Wait(1);
    }

    static void Open(string sort)
    {
        Play.Click(Sort + sort);
        Play.Wait(2.6f);
    }

    static void Ok()
    {
        Play.Click("Canvas/ItemBox/btnOk");
        Play.Wait(1.1f);
    }

    [Fact]
    public void EachCleaningStepStartsTheNextUntilTheSortBoxOpens()
    {
        Play.Scene("Graffiti");
        Play.Wait(5.2f);
        Play.Drag(588, 216, 399, 351);
        Play.Wait(1);
        // Moves off the wall and lets go mid-task: the water alpha sampled here must lie between
        // 0.2 and 0.5 and stay unchanged a second later, so the fill does not go on once the tool
        // has left.
        Play.Drag(399, 351, 700, 216);
        float water = Alpha("wall/oldGraffiti/water");
        Play.Wait(1);
        Assert.InRange(water, 0.2f, 0.5f);
        Assert.Equal(water, Alpha("wall/oldGraffiti/water"));
        // Back on the wall, the fill reaches alpha 1 within 3 s and the cleaner object is removed.
        Play.Drag(700, 216, 399, 351);
        Play.Wait(3);
        Assert.Equal(1f, Alpha("wall/oldGraffiti/water"), 3);
        Assert.Null(GameObject.Find("cleaner"));

        // After the second tool, the old graffiti's alpha is 0 and its water child is deactivated.
        Play.Drag(588, 216, 399, 351);
        Play.Wait(4.5f);
        Assert.Equal(0f, Alpha("wall/oldGraffiti"));
        Assert.False(Play.Find("wall/oldGraffiti/water").activeSelf);

        Play.Drag(588, 216, 144, 425, 384, 425);
        // Checked right after the stroke with no wait, so progress must already be updated within
        // the drag's frames.
        Assert.True(Progress("wall/brokwall_1") >= 0.5f && Progress("wall/brokwall_2") >= 0.5f);
        Play.Wait(1.1f);
        Assert.True(Play.Find("trash_1/arrow").activeSelf);
        // Captures the messages logged during this one drag; exactly one of them must contain
        // comb_pick.
        List<string> log = Play.Logged(() => Play.Drag(480, 81, 330, 108));
        Assert.Single(log, m => m.Contains("comb_pick"));
        Play.Wait(2);
        Assert.Null(GameObject.Find("trash_1"));
        Assert.True(Play.Find("mop").transform.position.x > 10);
        Play.Drag(750, 81, 330, 108);
        Play.Wait(2.6f);

        Assert.Equal(-1000f, Play.Get<RectTransform>("Canvas/SortBox").anchoredPosition.x);
        Play.Drag(588, 216, 414, 101, 654, 101, 654, 61, 414, 61);
        Play.Wait(1);
        Assert.True(Progress("ash_1") >= 0.5f && Progress("ash_2") >= 0.5f);
        Assert.Equal(80f, Play.Get<RectTransform>("Canvas/SortBox").anchoredPosition.x);
    }

    [Fact]
    public void EachDecorationIsShownRecordedAndEveryThirdPickScores()
    {
        Play.Scene("Graffiti");
        Play.Wait(5.2f);
        Clean();
        // Three picks in the c sort: the wall takes the tint of the last one, item 0, and the
        // third pick scores 10 after the 1.1 s wait.
        Open("c");
        Play.Click(Items + "2");
        Play.Click(Items + "1");
        Play.Click(Items + "0");
        Assert.Equal(new Color(1, 17 / 255f, 0, 1), Play.Get<SpriteRenderer>("wall").color);
        Play.Wait(1.1f);
        Assert.Equal("10/100", Play.Get<Text>("Canvas/TopItems/ScoreLabel").text);
        Ok();
        Assert.True(Play.Find(Sort + "c/tick").activeSelf);

        Open("graffiti");
        // Item 1 opens a sub-list; entry 1 sets the graffiti material's hue to 68 and entry 0 sets
        // it back to 0.
        Play.Click(Items + "1");
        Play.Wait(1);
        Play.Click("Canvas/SubItemBox/SubScrollRect/SubItems/1");
        SpriteRenderer graffiti = Play.Get<SpriteRenderer>("wall/graffiti");
        Assert.Equal("game/Stage3/graffiti_2.png", graffiti.sprite.name);
        Assert.Equal(68, graffiti.material.GetInt("_Hue"));
        Play.Click("Canvas/SubItemBox/SubScrollRect/SubItems/0");
        Assert.Equal(0, graffiti.material.GetInt("_Hue"));
        Play.Click("Canvas/SubItemBox/btnOk");
        Play.Wait(1);
        Ok();

        Open("pattern");
        Play.Click(Items + "0");
        Assert.Equal("game/Stage3/pattern_1.png", Play.Get<SpriteRenderer>("wall/pattern").sprite.name);
        Ok();

        // Recorded values are the item index plus one: c ended on item 0 and stores 1, graffiti
        // item 1 stores 2 and pattern item 0 stores 1, while graffiti_color holds 0 after sub-item
        // 0.
        var data = GameData.instance.GetGraffitiData();
        Assert.Equal(1, data["c"]);
        Assert.Equal(2, data["graffiti"]);
        Assert.Equal(0, data["graffiti_color"]);
        Assert.Equal(1, data["pattern"]);
        Assert.False(Play.Find("Canvas/BtnLevelOk").activeSelf);

        // Taking a photo must leave the preview's placeholder texture alive; Unity's bool
        // conversion of a texture turns false once the texture is destroyed.
        Texture2D placeholder = Play.Get<Image>("Canvas/PhotoPreview/bg/photo").sprite.texture;
        Play.Click("Canvas/TopItems/btnPhoto");
        Assert.True(placeholder);
    }

    [Fact]
    public void TheSprayIsSavedAtTheLevelsEndAndTheShowReplaysItAll()
    {
        Play.Scene("Graffiti");
        Play.Wait(5.2f);
        Clean();
        foreach (string sort in new[] { "c", "graffiti", "pattern" })
        {
            Open(sort);
            Play.Click(Items + "0");
            Play.Wait(1);
            Ok();
        }
        Open("aerosol");
        Play.Click(Items + "1");
        Play.Wait(1);
        // One spray stroke; the pixels it paints are counted in the show below.
        Play.Drag(400, 250, 560, 250);
        // Pressing at (270, 470) must not move the pen, checked one frame after the press.
        Vector3 pen = Play.Find("aerosolPen").transform.position;
        Engine.MouseMove(270, 470);
        Engine.MouseDown();
        Engine.Step();
        Assert.Equal(pen, Play.Find("aerosolPen").transform.position);
        Engine.MouseUp();
        Ok();
        // With all four sorts done, the level button ends the level, and the spray is written to
        // the graffiti save path.
        Play.Click("Canvas/BtnLevelOk");
        Assert.Equal(LevelupType.eStyle, GameData.instance.levelupType);
        Assert.Equal(GameData.instance.getGraffitiSavePath(), GameData.instance.aerosolPath);
        Assert.True(File.Exists(GameData.instance.aerosolPath));

        SceneManager.LoadScene("GraffitiShow");
        Play.Wait(0.1f);
        // GraffitiShow rebuilds the wall from GameData: the item 0 picks give the _1 sprites and
        // the same c tint as in the second test.
        Assert.Equal("game/Stage3/graffiti_1.png", Play.Get<SpriteRenderer>("wall/graffiti").sprite.name);
        Assert.Equal("game/Stage3/pattern_1.png", Play.Get<SpriteRenderer>("wall/pattern").sprite.name);
        Assert.Equal(new Color(1, 17 / 255f, 0, 1), Play.Get<SpriteRenderer>("wall").color);
        Texture2D spray = Play.Get<SpriteRenderer>("wall/aerosol").sprite.texture;
        int painted = 0;
        // Counts opaque pixels whose green is near 1 and whose red lies between 0.3 and 0.4; the
        // stroke must yield 1000 to 5000 of them on a texture 256 pixels wide.
        for (int y = 0; y < spray.height; y++)
        {
            for (int x = 0; x < spray.width; x++)
            {
                Color c = spray.GetPixel(x, y);
                if (c.a > 0.99f && c.g > 0.99f && c.r > 0.3f && c.r < 0.4f) painted++;
            }
        }
        Assert.InRange(painted, 1000, 5000);
        Assert.Equal(256, spray.width);
    }
}
