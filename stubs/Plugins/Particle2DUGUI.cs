// Stand-in for the particle effect drawn inside a UGUI canvas: nothing drawn.
using UnityEngine;

public class Particle2DUGUI : MonoBehaviour
{
    public void Play()
    {
    }
}
