/*
 * Plays the dancers' Animator states, building each clip name from the dancer's GameObject name,
 * the dance numbers in GameData.instance.danceList and the saved hairstyle, which falls back to
 * "1" when empty. Dancing starts a clip. OnDanceEnd advances that dancer's own counter and plays
 * the next clip until the counter reaches maxClip, then calls OnAllDanceEnd. In a rehearsal run,
 * OnRehearsalEnd returns the dancer to breathing after one clip. The isRehearsal flag is shared,
 * so the latest Dancing call decides how every dancer's end is handled.
 */
using UnityEngine;
using DG.Tweening;

public class Performance : BaseLayer
{
    /// <summary>
    /// Clips in a full dance; each counter stops here, so danceList needs at least this many
    /// entries.
    /// </summary>
    protected const int maxClip = 6;
    /// <summary>
    /// Written by every Dancing call and read by OnDanceEnd for all three dancers.
    /// </summary>
    private bool isRehearsal = false;
    /// <summary>
    /// Per-dancer positions in danceList; in rehearsal only the leader's is set from the argument.
    /// </summary>
    protected int danceClipIndexLeader = 0;
    protected int danceClipIndexRed = 0;
    protected int danceClipIndexDark = 0;

    protected override void Start()
    {
        base.Start();
    }

    private void Update()
    {

    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so index 0 or 1 is picked. With no saved
    /// hairstyle this can give meangirl_lead_feedback2_hairstyle1.
    /// </summary>
    protected void Feedback(Animator player)
    {
        string[] arr = new string[]
        {
            "meangirl_lead_feedback1",
            "meangirl_lead_feedback2"
        };

        var feedback = arr[UnityEngine.Random.Range(0, arr.Length)];

        var hs = GameData.instance.hairStyle;
        if (hs.Length == 0)
        {
            hs = "1";
        }
        var clip = feedback + "_hairstyle" + hs;

        player.Play(clip);
    }
    public void OnFeedbackEnd(GameObject player)
    {
        Breath(player);
    }

    /// <summary>
    /// Idle clip by dancer name: the leader's depends on hairstyle, while dark and red share one
    /// clip. Any other name plays an empty state name.
    /// </summary>
    protected void Breath(GameObject player)
    {
        string clip = string.Empty;
        switch (player.name)
        {
            case "meangirl_lead" :
                var hs = GameData.instance.hairStyle;
                if (hs.Length == 0)
                {
                    hs = "1";
                }
                clip = "meangirl_lead_breath_hairstyle" + hs;
                break;
            case "meangirl_lead_dark" :
                clip = "meangirl_dark_breath";
                break;
            case "meangirl_lead_red" :
                clip = "meangirl_dark_breath";
                break;
            default :
                break;
        }
        player.GetComponent<Animator>().Play(clip);
    }

    /// <summary>
    /// Only the leader has a closed-eye idle clip.
    /// </summary>
    protected void BreathAndCloseEye(GameObject player)
    {
        string clip = string.Empty;
        switch (player.name)
        {
            case "meangirl_lead" :
                var hs = GameData.instance.hairStyle;
                if (hs.Length == 0)
                {
                    hs = "1";
                }
                clip = "meangirl_lead_breath_closeeye_hairstyle" + hs;
                break;
            default :
                break;
        }
        player.GetComponent<Animator>().Play(clip);
    }
    /// <summary>
    /// Starts the current clip for one dancer. In rehearsal the given index replaces only the
    /// leader's counter; dark and red keep their own.
    /// </summary>
    protected void Dancing(GameObject player, 
                           int danceClipIndex = 0, 
                           bool isRehearsal   = false)
    {
        this.isRehearsal = isRehearsal;
        if (isRehearsal)
        {
            danceClipIndexLeader = danceClipIndex;
        }

        switch (player.name)
        {
            case "meangirl_lead" :
                var hs = GameData.instance.hairStyle;
                if (isRehearsal)
                {
                    if (hs.Length == 0)
                    {
                        hs = "1";
                    }
                }
                else
                {
                    if (hs.Length == 0)
                    {
                        hs = "1";
                    }
                }
                // swap hairstyles 3 and 4 for dance 1
                if (GameData.instance.danceList[danceClipIndexLeader] == 1)
                {
                    if (hs == "3")
                    {
                        hs = "4";
                    }
                    else if(hs == "4")
                    {
                        hs = "3";
                    }
                }
                // D3 pads the dance number to three digits, so entry 12 with hairstyle 2 gives
                // meangirl_lead_dancing_012_hairstyle2.
                var clip = "meangirl_lead_dancing_" + 
                           GameData.instance.danceList[danceClipIndexLeader].ToString("D3") 
                           + "_hairstyle" + hs;
                player.GetComponent<Animator>().Play(clip);
                break;
            case "meangirl_lead_dark" :
                var darkClip = "meangirl_dark_dancing_" + 
                          GameData.instance.danceList[danceClipIndexDark].ToString("D3");
                player.GetComponent<Animator>().Play(darkClip);
                break;
            case "meangirl_lead_red" :
                darkClip = "meangirl_dark_dancing_" + 
                      GameData.instance.danceList[danceClipIndexRed].ToString("D3");
                player.GetComponent<Animator>().Play(darkClip);
                break;
            default :
                break;
        }
    }

    /// <summary>
    /// Advances the dancer whose clip ended. For the leader, a counter of 5 becomes 6, which equals
    /// maxClip, so OnAllDanceEnd runs instead of a seventh clip.
    /// </summary>
    public void OnDanceEnd(GameObject player)
    {
        switch (player.name)
        {
            case "meangirl_lead" :
                if (isRehearsal)
                {
                    OnRehearsalEnd(player);
                }
                else
                {
                    danceClipIndexLeader++;
                    if (danceClipIndexLeader >= maxClip)
                    {
                        OnAllDanceEnd(player);
                    }
                    else
                    {
                        Dancing(player);
                    }
                }
                break;
            case "meangirl_lead_dark" :
                if (isRehearsal)
                {
                    OnRehearsalEnd(player);
                }
                else
                {
                    danceClipIndexDark++;
                    if (danceClipIndexDark >= maxClip)
                    {
                        OnAllDanceEnd(player);
                    }
                    else
                    {
                        Dancing(player);
                    }
                }
                break;
            case "meangirl_lead_red" :
                if (isRehearsal)
                {
                    OnRehearsalEnd(player);
                }
                else
                {
                    danceClipIndexRed++;
                    if (danceClipIndexRed >= maxClip)
                    {
                        OnAllDanceEnd(player);
                    }
                    else
                    {
                        Dancing(player);
                    }
                }
                break;
            default :
                break;
        }
    }

    /// <summary>
    /// Freezes the dancer on its current frame by setting Animator speed to 0.
    /// </summary>
    virtual protected void OnAllDanceEnd(GameObject player)
    {
        player.GetComponent<Animator>().speed = 0f;
    }

    /// <summary>
    /// Returns the dancer to its idle clip after one rehearsal clip.
    /// </summary>
    virtual protected void OnRehearsalEnd(GameObject player)
    {
        Breath(player);
    }
}
