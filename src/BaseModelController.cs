using System.Collections;
using UnityEngine;

/// <summary>
/// A baby. Expressions are Animator states "01", "02", ... on its face animator, held by a face
/// coroutine; crying runs the tears of the FaceController child.
/// </summary>
public class BaseModelController : MonoBehaviour
{
    protected const int FACE_NORMAL = 1;
    protected const int FACE_HAPPY = 2;
    protected const int FACE_UNHAPPY = 3;
    protected const int FACE_CRY = 8;
    protected const int FACE_EAT = 9;
    protected const int FACE_DRINK = 10;
    protected const int FACE_SLEEP = 11;
    protected const float HAPPY_TIME = 2f;

    public int model_id;
    public Particle2DSystem complete_particle;

    protected IEnumerator face_emu;
    private IEnumerator m_runningFace;
    private Animator m_animator;

    protected virtual void Start()
    {
        InitData();
    }

    protected virtual void InitData()
    {
    }

    /// <summary>
    /// keep: stay happy until another face is set; otherwise back to the normal face after a moment.
    /// </summary>
    public void Happy(bool keep)
    {
        SetFace(keep ? FaceNormalAni(FACE_HAPPY) : FaceOnceAni(FACE_HAPPY));
        OnHappy();
    }

    public virtual void UnHappy()
    {
        SetFace(FaceNormalAni(FACE_UNHAPPY));
        OnUnHappy();
    }

    public void NormalFace()
    {
        SetFace(FaceNormalAni(FACE_NORMAL));
    }

    public void Cry()
    {
        SetFace(FaceNormalAni(FACE_CRY));
        FaceController face = GetComponentInChildren<FaceController>();
        if (face)
        {
            face.PlayTearParticle();
        }
    }

    public void Eat()
    {
        SetFace(FaceNormalAni(FACE_EAT));
        OnEat();
    }

    public void Drink()
    {
        SetFace(FaceNormalAni(FACE_DRINK));
        OnDrink();
    }

    public void Sleep()
    {
        SetFace(FaceNormalAni(FACE_SLEEP));
    }

    protected virtual void OnHappy()
    {
    }

    protected virtual void OnUnHappy()
    {
    }

    protected virtual void OnEat()
    {
    }

    protected virtual void OnDrink()
    {
    }

    /// <summary>
    /// Plays the completion sparkle at a point given in the baby's local space.
    /// </summary>
    public void PlayCompleteParticle(Vector2 localPos)
    {
        if (complete_particle)
        {
            Transform t = complete_particle.transform;
            t.localPosition = new Vector3(localPos.x, localPos.y, t.localPosition.z);
            complete_particle.Play();
            AudioManager.Instance.PlaySoundEffect("sound/tool_complete", 1, 0);
            Helper.DelayCall(0.8f, () =>
            {
                if (complete_particle)
                {
                    complete_particle.Stop(false);
                }
            });
        }
    }

    /// <summary>
    /// Holds one expression: plays it, then replays it every few seconds until stopped.
    /// </summary>
    protected IEnumerator FaceNormalAni(int faceId)
    {
        while (true)
        {
            PlayFace(faceId);
            yield return new WaitForSeconds(Random.Range(3f, 5f));
        }
    }

    protected void StartFaceAni()
    {
        StopFaceAni();
        if (face_emu != null)
        {
            m_runningFace = face_emu;
            StartCoroutine(face_emu);
        }
    }

    protected void StopFaceAni()
    {
        if (m_runningFace != null)
        {
            StopCoroutine(m_runningFace);
            m_runningFace = null;
        }
    }

    IEnumerator FaceOnceAni(int faceId)
    {
        PlayFace(faceId);
        yield return new WaitForSeconds(HAPPY_TIME);
        yield return FaceNormalAni(FACE_NORMAL);
    }

    void SetFace(IEnumerator ani)
    {
        face_emu = ani;
        StartFaceAni();
    }

    void PlayFace(int faceId)
    {
        if (m_animator == null)
        {
            m_animator = GetComponentInChildren<Animator>();
        }
        if (m_animator)
        {
            Helper.FaceAnimation(m_animator, faceId);
        }
    }
}
