// Stand-in for the 2D particle effect component: play state only, no particles simulated or drawn.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public bool IsPlaying { get; private set; }

    public void Play()
    {
        IsPlaying = true;
    }

    /// <summary>clear drops live particles at once instead of letting them die out; emission stops either way.</summary>
    public void Stop(bool clear = false)
    {
        IsPlaying = false;
    }

    /// <summary>Back to empty, not playing, ready for Play.</summary>
    public void ResetParticle()
    {
        IsPlaying = false;
    }
}
