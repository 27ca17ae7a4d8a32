/*
 * Adds an end-of-clip event calling OnFeedbackEnd to the lead character's 24 feedback clips, and
 * forwards each firing to the onEnd UnityEvent.
 */
using UnityEngine;

public class FeedbackEvent : MonoBehaviour {

    public UnityEngine.Events.UnityEvent onEnd = new UnityEngine.Events.UnityEvent();
    public UnityEngine.Events.UnityEvent OnEnd { get { return onEnd; } }

    /// <summary>
    /// Static because AddEvent changes the shared clip assets. Only the first "meangirl_lead"
    /// instance adds events; later instances would otherwise stack duplicate events.
    /// </summary>
    static bool leaderEventsAdded = false;

    // Use this for initialization
    void Start () {
        AddAnimationEvent();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void AddAnimationEvent()
    {
        switch (gameObject.name)
        {
            case "meangirl_lead":
                if (leaderEventsAdded) break;
                leaderEventsAdded = true;
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 12; j++)
                    {           
                        // Builds the 2 × 12 names; for example, i = 0 and j = 2 give
                        // meangirl_lead_feedback1_hairstyle3.
                        string animationName = "meangirl_lead_feedback" + (i + 1).ToString("D1") + "_hairstyle" + (j + 1);
                        Debug.Log("animationName: " + animationName);
                        AddAnimationEvent(GetComponent<Animator>(), animationName, -1, "OnFeedbackEnd");
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Adds the event to every controller clip with that name, and a name with no matching clip
    /// adds nothing. A negative time places the event at the clip's end.
    /// </summary>
    void AddAnimationEvent(Animator animator, string name, float time, string functionName)
    {
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
        {
            if (animator.runtimeAnimatorController.animationClips[i].name == name)
            {
                AnimationClip clip = animator.runtimeAnimatorController.animationClips[i];
                AnimationEvent animationEvent = new AnimationEvent();
                if (time < 0)
                {
                    animationEvent.time = clip.length;
                }
                else
                {
                    animationEvent.time = time;
                }

                animationEvent.functionName = functionName;
                clip.AddEvent(animationEvent);
            }
        }
    }

    public void OnFeedbackEnd()
    {
        Debug.Log("OnFeedbackEnd: ");
        if (onEnd != null)
            onEnd.Invoke();
    }
}
