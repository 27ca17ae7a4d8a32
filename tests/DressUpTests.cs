/*
 * Plays the DressUp scene with a set of saved dress-up choices, then checks what each choice put
 * on by reading texture and sprite names from components found by path under the character's
 * slots. Every test first calls Start, which passes a callback to Play.Scene that stores the
 * choices in GameData.instance and then waits half a second. After that, a test reads names
 * through the Frame and Sprite helpers, or it calls DressupPlayer.Dress itself and reads the
 * result again.
 */
using Bones2D;
using UnityEngine;
using Xunit;

public class DressUpTests
{
    /// <summary>
    /// Every helper path lies under this prefix, so Frame("hip") reads the SpriteFrame at
    /// meangirl_lead/slots/hip/hip.
    /// </summary>
    const string Slots = "meangirl_lead/slots/";

    static void Start()
    {
        Play.Scene("DressUp", () =>
        {
            // Each pair is a dress-up kind and a choice number. The first test checks the results,
            // for example body 3 against body_03.png and shoes 5 against the _05 shoe frames.
            foreach (var pick in new[] { ("body", 3), ("d", 3), ("pants", 2), ("shoes", 5), ("w", 1) })
            {
                GameData.instance.SetDressup(pick.Item1, pick.Item2);
            }
        });
        Play.Wait(0.5f);
    }

    static string Frame(string slot)
    {
        return Play.Get<SpriteFrame>(Slots + slot + "/" + slot).texture.name;
    }

    static string Sprite(string path)
    {
        Sprite sprite = Play.Get<SpriteRenderer>(Slots + path).sprite;
        // A renderer with no sprite reads as "none". The tests use this for decoration slots that
        // the current choice leaves empty.
        return sprite == null ? "none" : sprite.name;
    }

    [Fact]
    public void TheSavedChoicesAreDressedOntoTheirSlots()
    {
        Start();
        Assert.Equal("game/Stage2/body_03.png", Play.Get<SpriteMesh>(Slots + "body_1/body_1").texture.name);
        Assert.Equal("game/Stage2/d3.png", Sprite("face_front/face_front/hatFront(Clone)"));
        Assert.Equal("game/Stage2/d3.2.png", Sprite("face_front/face_half/hatHalf(Clone)"));
        Assert.Equal("none", Sprite("forearm_l/forearm_l/leftWS(Clone)"));
        Assert.Equal("none", Sprite("face_front/face_front/frontRing(Clone)"));
        Assert.Equal("game/Stage2/foreleg_r_02.png", Frame("foreleg_r"));
        Assert.Equal("game/Stage2/hip_02.png", Frame("hip"));
        Assert.Equal("game/Stage2/lace_l_3_02.png", Frame("lace_l_3"));
        Assert.Equal("game/Stage2/shoes_1_05.png", Frame("shoes_l_1"));
        Assert.Equal("game/Stage2/shoes_3_05.png", Frame("shoes_l_2"));
        Assert.Equal("game/Stage2/shoes_2_r_05.png", Frame("shoes_r_3"));
        Assert.Equal("game/Stage2/w_body_01.png", Sprite("body_1/body_1/cloth(Clone)"));
        Assert.Equal("game/Stage2/w_arm_r_01.png", Sprite("arm_r/arm_r/clothRightArm(Clone)"));
        GameObject hat = Play.Find(Slots + "face_front/face_front/hatFront(Clone)");
        Assert.Equal(LayerMask.NameToLayer("Capture"), hat.layer);
    }

    [Fact]
    public void ADecorationShowsOnlyItsKindAndZeroRestoresTheDefaultLook()
    {
        Start();
        DressupPlayer player = Play.Get<DressupPlayer>("meangirl_lead");
        player.Dress("d", 5);
        Assert.Equal("none", Sprite("face_front/face_front/hatFront(Clone)"));
        Assert.Equal("game/Stage2/d5.png", Sprite("face_front/face_half/halfRing(Clone)"));
        player.Dress("d", 4);
        Assert.Equal("none", Sprite("face_front/face_half/halfRing(Clone)"));
        Assert.Equal("game/Stage2/d4.png", Sprite("forearm_r/forearm_r/rightWS(Clone)"));
        // Choice 0 for pants and shoes is checked against the _12 frames, which the test name
        // calls the default look.
        player.Dress("pants", 0);
        player.Dress("shoes", 0);
        Assert.Equal("game/Stage2/leg_l_12.png", Frame("leg_l"));
        Assert.Equal("game/Stage2/shoes_2_r_12.png", Frame("shoes_r_3"));
    }

    [Fact]
    public void ANewImageDisposesTheOneItReplacesAndAMissingOneChangesNothing()
    {
        Start();
        DressupPlayer player = Play.Get<DressupPlayer>("meangirl_lead");
        player.dressing = true;
        SpriteMesh body = Play.Get<SpriteMesh>(Slots + "body_1/body_1");
        Texture old = body.texture;
        player.Dress("body", 0);
        Assert.Equal("game/Stage2/body_12.png", body.texture.name);
        Assert.True(old == null);
        Assert.NotNull(Scenes.Find(Slots + "body_1/OKParticles(Clone)"));

        Texture current = body.texture;
        player.Dress("body", 0);
        Assert.True(current != null);
        // After waiting 2.1 seconds, the test expects the OKParticles clone under body_1 to be
        // gone, and choice 7 to leave the body texture as it was.
        Play.Wait(2.1f);
        player.Dress("body", 7);
        Assert.Same(current, body.texture);
        Assert.Null(Scenes.Find(Slots + "body_1/OKParticles(Clone)"));
    }
}
