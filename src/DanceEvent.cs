/*
 * Adds an animation event at the end of each dance clip in this object's Animator, picking the
 * clips by the GameObject's name, and passes that event on through the onEnd UnityEvent. Start
 * builds the clip names from a pattern that depends on the name. The overload looks those names up
 * in the controller and appends the events. When a clip reaches its end, Unity calls OnDanceEnd,
 * which invokes onEnd. Static flags make each set of clips get its events once per run, however
 * many instances start.
 */
using UnityEngine;
using UnityEngine.Events;

public class DanceEvent : MonoBehaviour
{
    /// <summary>
    /// The dark and red cases share this flag. It is static, so it outlives any one instance, and a
    /// later object with either name skips registering the same clips again.
    /// </summary>
    private static bool darkEventsAdded;
    private static bool leaderEventsAdded = false;
    public UnityEvent onEnd = new UnityEvent();

    public UnityEvent OnEnd
    {
        get
        {
            return onEnd;
        }
    }

    void Start()
    {
        AddAnimationEvent();
    }
    void Update()
    {

    }
    private void AddAnimationEvent()
    {
        switch (gameObject.name)
        {
            case "meangirl_lead":
                if (leaderEventsAdded)
                {
                    return;
                }
                leaderEventsAdded = true;
                // Six hairstyles times twelve dances gives 72 names. For i=0 and j=0 the name is
                // "meangirl_lead_dancing_001_hairstyle1", because D3 pads the number to three
                // digits.
                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 12; j++)
                    {
                        string animationName = "meangirl_lead_dancing_" + (j + 1).ToString("D3") + "_hairstyle" + (i + 1);
                        Debug.Log("animationName: " + animationName);
                        // A time of -1 makes the overload place the event at the clip's own
                        // length, which is its last moment.
                        AddAnimationEvent(GetComponent<Animator>(), animationName, -1, "OnDanceEnd");
                    }
                }
                break;
            case "meangirl_lead_dark":
                if (darkEventsAdded)
                {
                    return;
                }
                darkEventsAdded = true;
                for (int i = 0; i < 12; i++)
                {
                    string animationName = "meangirl_dark_dancing_" + (i + 1).ToString("D3");
                    Debug.Log("animationName: " + animationName);
                    AddAnimationEvent(GetComponent<Animator>(), animationName, -1, "OnDanceEnd");
                }
                break;
            case "meangirl_lead_red":
                if (darkEventsAdded)
                {
                    return;
                }
                darkEventsAdded = true;
                // The red variant looks up the same "meangirl_dark_dancing_" clip names as the
                // dark one and shares its flag, so a shared clip gets one event.
                for (int i = 0; i < 12; i++)
                {
                    string animationName = "meangirl_dark_dancing_" + (i + 1).ToString("D3");
                    Debug.Log("animationName: " + animationName);
                    AddAnimationEvent(GetComponent<Animator>(), animationName, -1, "OnDanceEnd");
                }
                break;
            // Objects with any other name register no events themselves.
            default:
                break;
        }
    }
    /// <summary>
    /// Scans every clip of the controller and appends an event to each clip whose name matches
    /// exactly; if no clip has that name, nothing is added. A negative time becomes the clip
    /// length, so a 2.5 s clip gets its event at 2.5.
    /// </summary>
    private void AddAnimationEvent(Animator animator, string name, float time, string functionName)
    {
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
        {
            if (animator.runtimeAnimatorController.animationClips[i].name == name)
            {
                AnimationClip clipToAddEvent = animator.runtimeAnimatorController.animationClips[i];
                AnimationEvent newEvent = new AnimationEvent();
                if (time < 0)
                {
                    newEvent.time = clipToAddEvent.length;
                }
                else
                {
                    newEvent.time = time;
                }
                newEvent.functionName = functionName;
                clipToAddEvent.AddEvent(newEvent);
            }
        }
    }
    /// <summary>
    /// Target of the events added above. It is reached by function name when a clip reaches its
    /// end.
    /// </summary>
    public void OnDanceEnd()
    {
        Debug.Log("OnDanceEnd: ");
        //通知播放下一个
        if (onEnd!=null)
        {
            onEnd.Invoke();
        }
    }
}
