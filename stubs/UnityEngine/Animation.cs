// Stand-in for the Unity engine: animator states as clips with a length and events, and audio.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public float length { get; private set; }

        /// <summary>The host's: a clip of that name and length, as an animation asset gives it.</summary>
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; private set; }

        /// <summary>The host's: a controller whose states are these clips, each under its own name.</summary>
        public RuntimeAnimatorController(params AnimationClip[] clips) { animationClips = clips; }
    }

    /// <summary>Plays one clip at a time; it holds its last frame at the end. An event is sent by
    /// SendMessage to this object's scripts when the clip's time passes it.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        int plays;

        public AnimationClip currentClip { get; private set; }
        float clipTime;

        public void Play(string stateName)
        {
            AnimationClip found = null;
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip c in runtimeAnimatorController.animationClips) if (c.name == stateName) found = c;
            }
            if (found == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            currentClip = found;
            clipTime = 0;
            plays++;
        }

        internal void Advance(float dt)
        {
            if (currentClip == null || !isActiveAndEnabled || speed == 0) return;
            float from = clipTime;
            clipTime = Mathf.Min(clipTime + dt * speed, currentClip.length);
            int playing = plays;
            foreach (AnimationEvent e in currentClip.events.ToArray())
            {
                if (e.time > from && e.time <= clipTime || e.time == 0 && from == 0 && clipTime > 0)
                {
                    gameObject.SendMessage(e.functionName);
                    if (plays != playing || destroyed) return;
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing aloud: a clip counts as playing until its length has passed, or for ever
    /// when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        float played;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            played = 0;
            isPlaying = clip != null;
        }

        public void Stop() { isPlaying = false; }

        internal void Advance(float dt)
        {
            if (!isPlaying || loop) return;
            played += dt;
            if (played >= clip.length) isPlaying = false;
        }
    }
}
