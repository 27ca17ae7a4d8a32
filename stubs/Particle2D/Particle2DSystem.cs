// Stand-in for the 2D particle plug-in: a renderer's part, so it only keeps whether it plays.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; }

    public void Stop(bool clear) { isPlaying = false; }
}
