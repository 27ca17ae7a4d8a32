/*
 * Plays the Match scene's dance and recording, and the Ball scene's tap. Each dance test builds
 * the scene, ends the rehearsal, picks a stage decoration and waits out the countdown. An optional
 * setUp can change GameData before the scene's scripts start. The dance tests step the engine
 * frame by frame to record each dancer's clip changes. They also compare the saved AVI's header
 * with the frame files on disk, check that the save slots take turns, and on Android check that
 * the share plug-in converts before it saves. The ball tests time a missed ball and a tapped one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// From the start through the rehearsal, the stage decoration and the countdown, to the first
    /// frame of the dance.
    /// </summary>
    static void StartDance(Action setUp = null)
    {
        Play.Scene("Match", setUp);
        Play.Wait(1.6f);
        Play.Click("Canvas/RehearseUI/btnRehearseEnd");
        Play.Wait(4);
        Play.Click("Canvas/StageUI/DecoSortBox/particle2");
        Play.Click("Canvas/StageUI/DecoSortBox/btnOk");
        Play.Wait(4);
    }

    [Fact]
    public void TheDancersPlayTheirSixClipsInOrderEachEndStartingTheNext()
    {
        StartDance(() =>
        {
            GameData.instance.hairStyle = "3";
            // Hair style 3 and a six-entry dance list; the clips below follow these numbers padded
            // to three digits, so 12 gives 012.
            GameData.instance.danceList = new List<int> { 1, 5, 12, 3, 7, 2 };
        });
        Assert.Equal(new Color(1, 0, 216 / 255f), Play.Get<TrailRenderer>("Match/MatchPlayer/meangirl_lead/trail1").startColor);
        Play.Wait(1);
        // Two item picks during the dance; afterwards exactly one playing AudioSource has a CHEERS
        // clip, and [^7..] checks the last seven characters of its name.
        Play.Click("Canvas/MatchPlayerUI/ItemBox/ScrollRect/Items/0");
        Play.Click("Canvas/MatchPlayerUI/ItemBox/ScrollRect/Items/1");
        AudioSource[] cheers = Array.FindAll(GameObject.Find("AudioManager").GetComponents<AudioSource>(),
            s => s.isPlaying && s.clip != null && s.clip.name.Contains("CHEERS"));
        Assert.Equal("CHEERS2", Assert.Single(cheers).clip.name[^7..]);
        var played = new Dictionary<string, List<string>>();
        List<string> log = Play.Logged(() =>
        {
            // Steps up to 500 frames until the preview box appears, appending a dancer's clip name
            // only when it differs from the last one appended, so each list holds the order of
            // clip changes.
            for (int frame = 0; frame < 500 && !Play.Find("Canvas/PreviewBox").activeSelf; frame++)
            {
                foreach (string dancer in new[] { "meangirl_lead", "meangirl_lead_dark", "meangirl_lead_red" })
                {
                    string clip = Play.Get<Animator>("Match/MatchPlayer/" + dancer).currentClip.name;
                    if (!played.ContainsKey(dancer)) played[dancer] = new List<string>();
                    if (played[dancer].Count == 0 || played[dancer][^1] != clip) played[dancer].Add(clip);
                }
                Engine.Step();
            }
        });
        // The lead's first clip uses hairstyle4 and the rest use hairstyle3, while the red dancer
        // plays the dark dancing clips with no hairstyle suffix.
        Assert.Equal(new[] { "001_hairstyle4", "005_hairstyle3", "012_hairstyle3", "003_hairstyle3", "007_hairstyle3", "002_hairstyle3" },
            played["meangirl_lead"].ConvertAll(c => c.Replace("meangirl_lead_dancing_", "")));
        Assert.Equal(new[] { "001", "005", "012", "003", "007", "002" },
            played["meangirl_lead_red"].ConvertAll(c => c.Replace("meangirl_dark_dancing_", "")));
        // Three dancers times six clips gives 18 OnDanceEnd messages; at the end the dark dancer's
        // animator is at speed 0 and the progress slider is full.
        Assert.Equal(18, log.FindAll(m => m.StartsWith("OnDanceEnd")).Count);
        Assert.Equal(0f, Play.Get<Animator>("Match/MatchPlayer/meangirl_lead_dark").speed);
        Assert.Equal(1f, Play.Get<Slider>("Canvas/MatchPlayerUI/VcrProcessBox/Slider").value);
    }

    [Fact]
    public void TheRecordedDanceIsSavedAsAnAviInSlotsThatTakeTurns()
    {
        StartDance();
        Play.Click("Canvas/MatchPlayerUI/ItemBox/btnOk");
        Play.Wait(1.1f);
        Play.Click("Canvas/MatchPlayerUI/SortBox/SortScrollRect/Sort/particle");
        Play.Wait(1.1f);
        // The particle sort's item 2 recolours the lead's trail at once.
        Play.Click("Canvas/MatchPlayerUI/ItemBox/ScrollRect/Items/2");
        Assert.Equal(new Color(0, 1, 76 / 255f), Play.Get<TrailRenderer>("Match/MatchPlayer/meangirl_lead/trail1").startColor);
        Play.Wait(16.8f);
        Assert.True(Play.Find("Canvas/PreviewBox").activeSelf);
        Play.Click("Canvas/PreviewBox/btnSave");
        Play.Wait(4);
        // Slot 0 holds the jpg frames and the AVI. The file must start with RIFF and carry the AVI
        // form type at offset 8, and the int at byte 48 must equal the number of frame files.
        string slot = GameData.instance.getVideoSaveDir(0);
        int frames = Directory.GetFiles(slot, "*.jpg").Length;
        byte[] avi = File.ReadAllBytes(slot + GameData.instance.getVideoName() + ".avi");
        Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(avi, 0, 4));
        Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(avi, 8, 4));
        Assert.True(frames > 50);
        Assert.Equal(frames, BitConverter.ToInt32(avi, 48));
        Assert.Equal(1f, Play.Get<Slider>("Canvas/ProcessBox/Slider").value);
        Assert.True(Play.Find("Canvas/VideoSaveTips").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("VideoIndex"));

        // Calls OnRecordEnd directly after creating the current save directory. The first call
        // moves on to slot 1 and sets VideoIndex back to 0; the second reuses slot 0 and leaves it
        // without files.
        VCR vcr = Play.Get<VCR>("vcr");
        Directory.CreateDirectory(GameData.instance.getVideoSaveDir());
        vcr.OnRecordEnd();
        Assert.True(Directory.Exists(GameData.instance.getVideoSaveDir(1)));
        Assert.Equal(0, PlayerPrefs.GetInt("VideoIndex"));
        Directory.CreateDirectory(GameData.instance.getVideoSaveDir());
        vcr.OnRecordEnd();
        Assert.Empty(Directory.GetFiles(slot));
    }

    [Fact]
    public void OnAPhoneTheSharePlugInConvertsAndSavesTheVideo()
    {
        // The platform is switched to Android for this test only. The finally block restores it
        // even when the run fails, because tests run one at a time and the setting stays for later
        // tests.
        Application.platform = RuntimePlatform.Android;
        List<string> log;
        try
        {
            log = Play.Logged(() =>
            {
                StartDance();
                Play.Wait(19);
                Play.Click("Canvas/PreviewBox/btnSave");
                Play.Wait(5);
            });
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
        // FindIndex returns -1 for a missing message, so the check below requires both messages
        // and requires the slot-0 conversion to come before the mp4 save.
        int convert = log.FindIndex(m => m.Contains("Avi2Mp4") && m.Contains(GameData.instance.getVideoSaveDir(0)));
        int save = log.FindIndex(m => m.Contains("SaveVideo") && m.Contains(".mp4"));
        Assert.True(convert >= 0 && save > convert);
        Assert.Contains("alert: Video saved in album.", log);
    }
}

public class BallTests
{
    [Fact]
    public void WithoutATapTheBallFailsAndGoesAndATapSucceedsOnce()
    {
        // Set before the scene is built; the first check at 2.1 s falls just past this value of 2.
        Scenes.ballTime = 2;
        Play.Scene("Ball");
        Play.Wait(2.1f);
        // Without a tap, the ball is hidden, its Dec particles play and no line exists; 3 s later
        // the whole Ball object is removed.
        Assert.False(Play.Find("Canvas/Balls/Ball/ball").activeSelf);
        Assert.True(Play.Get<Particle2DSystem>("Canvas/Balls/Ball/Dec").isPlaying);
        Assert.Null(Scenes.Find("Canvas/Balls/line"));
        Play.Wait(3);
        Assert.Null(Scenes.Find("Canvas/Balls/Ball"));

        Play.Scene("Ball");
        Play.Wait(1);
        // In a fresh scene, a tap after 1 s disables the button, hides the ring and plays Dec.
        Play.Click("Canvas/Balls/Ball/ball");
        Assert.False(Play.Get<Button>("Canvas/Balls/Ball/ball").interactable);
        Assert.False(Play.Find("Canvas/Balls/Ball/circle").activeSelf);
        Assert.True(Play.Get<Particle2DSystem>("Canvas/Balls/Ball/Dec").isPlaying);
        Vector3 ring = Play.Find("Canvas/Balls/Ball/circle").transform.localScale;
        // Five seconds later, the ball is still there and the ring's scale has not changed.
        Play.Wait(5);
        Assert.NotNull(Scenes.Find("Canvas/Balls/Ball"));
        Assert.Equal(ring, Play.Find("Canvas/Balls/Ball/circle").transform.localScale);
    }
}
