/*
 * Tracks a dragged tool passing over a set of target 2D colliders, and plays hover feedback and
 * events. The colliders come from the inspector or from a container's children. When
 * auto_enable_colliders is set, they stay disabled except while a drag is in progress. The drag
 * component reports hover and hover-out through this class's handlers, which start and stop
 * particles and a held sound and fire the hover events. A separate counter, fed by OnTrigger,
 * marks the tool complete once it reaches the number of colliders.
 */
using UnityEngine.Events;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CollisionTriggerTool : BaseTool
{
    public bool auto_enable_colliders = true;

    [Header("Collision Trigger Tool")]
    public bool sendHoverEvtOnce;
    public Collider2D[] colliders;
    public Collider2D currentCollider { get { return m_currentCollider; } }
    public Transform collidersContainer;

    public ParticleSystem dragingParticle;
    public Particle2DSystem dragParticle2D;

    public ParticleSystem hoverParticle;
    public Particle2DSystem hoverParticle2D;
    public AudioClip hoverSound;

    [SerializeField]
    protected UnityEvent m_onHoverCollisions = new UnityEvent();
    public UnityEvent onHoverCollisionsEvt { get { return m_onHoverCollisions; } }

    public UnityEvent m_onAllTrigger = new UnityEvent();

    public UnityEvent onHoverOutEvent = new UnityEvent();

    public UnityEvent on_first_hover;
    protected bool has_first_invo;
    protected bool has_hover;//只触发一次

    /// <summary>
    /// Id that AudioManager returned for the playing hover sound; null means no hover sound is
    /// playing, which keeps it from being started twice.
    /// </summary>
    protected string hoverSoundId;

    /// <summary>
    /// Counts hover events sent during the current drag; it is zeroed at drag begin and checked by
    /// sendHoverEvtOnce.
    /// </summary>
    protected int m_sendCount;
    private Collider2D m_currentCollider;

    protected override void Start()
    {
        base.Start();
        if (m_drag)
        {
            // The handler names are strings, so renaming OnToolHover or OnToolHoverOut detaches
            // them from the drag without any compile error.
            m_drag.sendHoverEvent = true;
            m_drag.onHoverMethodName = "OnToolHover";
            m_drag.onHoverOutMethodName = "OnToolHoverOut";
        }
        ConfigCol();
        has_first_invo = false;
        has_hover = false;
    }

    public void ConfigCol()
    {
        if (collidersContainer != null)
        {
            // A container replaces whatever array was set in the inspector.
            colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
        }
        InitColliders();
    }

    public void InitColliders()
    {
        if (colliders != null)
        {
            foreach (var item in colliders)
            {
                // Despite the flag's name, colliders are disabled here; they are enabled only for
                // the length of a drag.
                if (item && auto_enable_colliders)
                {
                    item.enabled = false;
                }
            }
        }
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        // With sendHoverEvtOnce, only the first matching hover in a drag gets through, because
        // m_sendCount is zeroed at drag begin.
        if (sendHoverEvtOnce && m_sendCount > 0)
            return;
        // With no target colliders, every hover is ignored, including its events.
        if (colliders != null && colliders.Length > 0)
        {
            bool hasCollider = false;
            foreach (var item in hoverObjs)
            {
                foreach (var col in colliders)
                {
                    if (item == col)
                    {
                        // currentCollider is the first hovered object, in hoverObjs order, that is
                        // also a target: hoverObjs [A, B] against colliders [B, A] gives A.
                        if (!hasCollider)
                        {
                            m_currentCollider = item;
                        }
                        hasCollider = true;
                    }
                }
            }
            if (hasCollider)
            {
                if (hoverParticle && !hoverParticle.isPlaying)
                {
                    hoverParticle.Play();
                }
                // has_hover lets the 2D particle restart only once per hover, until OnToolHoverOut
                // clears it.
                if (hoverParticle2D && !has_hover)
                {
                    hoverParticle2D.ResetParticle();
                    hoverParticle2D.Play();
                    has_hover = true;
                }
                //无论是否播放粒子特效 都播一次声效
                if (hoverSound && hoverSoundId == null)
                {
                    hoverSoundId = AudioManager.Instance.PlayMusic(hoverSound, 1f, true);
                }

                // has_first_invo is cleared only in Start, so on_first_hover fires once for the
                // component's lifetime, not once per drag.
                if (!has_first_invo && on_first_hover != null)
                {
                    on_first_hover.Invoke();
                    has_first_invo = true;
                }

                m_sendCount++;

                m_onHoverCollisions.Invoke();
            }
        }
    }

    protected virtual void OnToolHoverOut()
    {
        if (hoverParticle)
        {
            hoverParticle.Stop();
        }
        if (hoverParticle2D)
        {
            hoverParticle2D.Stop(true);
        }
        if (hoverSoundId != null)
        {
            AudioManager.Instance.StopMusicByGUID(hoverSoundId);
            hoverSoundId = null;
        }
        // Fired on every hover-out, whether or not a matching hover came first.
        onHoverOutEvent.Invoke();

        has_hover = false;
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (colliders != null && colliders.Length > 0)
        {
            foreach (var item in colliders)
            {
                if (item && auto_enable_colliders)
                {
                    item.enabled = true;
                }
            }
        }

        if (dragingParticle)
        {
            dragingParticle.Play();
        }
        if (dragParticle2D)
        {
            dragParticle2D.Play();
        }

        // Reset here, so each drag gets a fresh hover count.
        m_sendCount = 0;
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        if (colliders != null && colliders.Length > 0 && colliders != null)
        {
            foreach (var item in colliders)
            {
                if (item && auto_enable_colliders)
                {
                    item.enabled = false;
                }
            }
        }

        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        if (dragParticle2D)
        {
            dragParticle2D.Stop(false);
        }
        // Ending a drag stops the hover feedback, but it leaves has_hover set and does not fire
        // onHoverOutEvent.
        if (hoverParticle && hoverParticle.isPlaying)
        {
            hoverParticle.Stop();
        }
        if (hoverParticle2D && hoverParticle2D.IsPlaying)
        {
            hoverParticle2D.Stop(true);
        }
        if (hoverSoundId != null)
        {
            AudioManager.Instance.StopMusicByGUID(hoverSoundId);
            hoverSoundId = null;
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        if (!keepStatus)
        {
            foreach (var item in colliders)
            {
                if (item && auto_enable_colliders)
                {
                    item.enabled = false;
                }
            }
        }
        // The counters reset even when keepStatus leaves the colliders as they are.
        m_sendCount = 0;
        triggerCount = 0;
    }

    void OnDisable()
    {

    }

    public int GetTriggerCount()
    {
        return triggerCount;
    }

    public int GetSendCount()
    {
        return m_sendCount;
    }

    private int triggerCount;

    public void OnTrigger()
    {
        triggerCount += 1;
        // Calls are counted rather than distinct colliders, and the test is >=. With 3 colliders,
        // the third call completes the tool, and every later call invokes m_onAllTrigger again
        // until ResetStatus zeroes the count.
        if (triggerCount >= colliders.Length)
        {
            is_complete = true;
            
            if (m_onAllTrigger != null)
                m_onAllTrigger.Invoke();
        }
    }

    /// <summary>
    /// Fires the all-trigger event without touching triggerCount or is_complete.
    /// </summary>
    public void OnAllTrigger()
    {
        if (m_onAllTrigger != null)
            m_onAllTrigger.Invoke();
    }

    public override void InitStatus()
    {
    }
}
