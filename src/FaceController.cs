using UnityEngine;

/// <summary>
/// The baby's face: the tear particles under it run while the baby cries.
/// </summary>
public class FaceController : MonoBehaviour
{
    public void PlayTearParticle()
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Play();
        }
    }

    public void StopTearParticle()
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Stop();
        }
    }
}
