// Stand-in for the particle effect drawn inside a UGUI canvas: play state only, nothing drawn.
using UnityEngine;

public class Particle2DUGUI : MonoBehaviour
{
    public bool IsPlaying { get; private set; }

    public void Play()
    {
        IsPlaying = true;
    }
}
