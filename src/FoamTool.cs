/*
 * Lets a dragged tool spread foam over a grid of check points and tracks which points are covered.
 * The points come from checkData. Each covered point maps, by an "x-y" string key, to one spawned
 * foam instance under foamAddContainer, and foamCount is the size of that map. AddFoam spawns foam
 * at free points near the tool and marks the tool complete past a coverage rate, while RemoveFoam
 * animates away foam within a radius. A static current-tool slot, set at drag begin, lets other
 * tools release it. Start must run before adding or removing, since it creates the map.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;

public class FoamTool : BaseTool
{
    [Space]
    [Header("Foam Tool Setting")]
    public ScribbleCheckData checkData;
    public Transform foamPrefab;
    public Transform foamAddContainer;
    public UnityEvent onFirstClean;
    public UnityEvent onFirstAdd;
    public bool isAddAllFoam;
    /// <summary>
    /// onFirstClean fires once, then stays silent until ResetFirstRemoveFoam re-arms it.
    /// </summary>
    private bool isFirstRemoveFoam = true;
    /// <summary>
    /// Re-armed at every drag end, so onFirstAdd can fire once per drag.
    /// </summary>
    private bool isFirstAddFoam = true;
    [Header("Sound Effect")]
    public AudioClip addFoamSound;
    public AudioClip removeFoamSound;
    public string addFoamSoundPath;
    public string removeFoamSoundPath;
    private List<Vector2> foamZonePoints;
    /// <summary>
    /// Keys are built from float coordinates, so two check points with the same coordinates share
    /// one foam; for example, (1.5, -2) gives "1.5--2".
    /// </summary>
    private Dictionary<string, Transform> foamsDictionary;

    [Header("Random Offset/Scale")]
    public float randomOffset = 0.25f;
    public float randomScale = 0.5f;

    /// <summary>
    /// An entry leaves the map as soon as its removal animation starts, not when the object is
    /// destroyed.
    /// </summary>
    public int foamCount { get { return foamsDictionary.Count; } }

    public UnityEvent onAddComplete;
    public bool isDropFoam;

    public enum BobbleType
    {
        None,
        FadeOut
    }

    public BobbleType bobbleTyle;

    public float addFoamCompleteRate = 0.95f;

    public ParticleSystem foam_particle;

    protected override void Start()
    {
        base.Start();
        foamZonePoints = checkData.checkPoints;
        foamsDictionary = new Dictionary<string, Transform>();
        if (isAddAllFoam)
        {
            AddAllFoam();
        }
    }

    public void Reset()
    {
        clearAllFoam();
        if (isAddAllFoam)
        {
            AddAllFoam();
        }
        is_complete = false;
    }

    private void AddAllFoam()
    {

        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            Vector2 zonePoint = foamZonePoints[i];
            string pointName = zonePoint.x + "-" + zonePoint.y;
            if (!foamsDictionary.ContainsKey(pointName))
            {
                Transform foam = Instantiate(foamPrefab);
                foam.SetParent(foamAddContainer);
                foam.localScale = Vector3.zero;
                // The z offset uses the child count after SetParent, so each new foam sits 0.01
                // further toward negative z; the third child gets -0.03.
                foam.localPosition = new Vector3(zonePoint.x + UnityEngine.Random.Range(-randomOffset, randomOffset), zonePoint.y + UnityEngine.Random.Range(-randomOffset, randomOffset), -foamAddContainer.childCount * 0.01f);
                // Grows from zero to the prefab's x scale plus a random amount: a prefab scale of
                // 1 with randomScale 0.5 ends between 0.5 and 1.5.
                foam.DOScale(foamPrefab.localScale.x + UnityEngine.Random.Range(-randomScale, randomScale), 0.3f);
                foamsDictionary[pointName] = foam;
            }
        }
    }

    public void clearAllFoam()
    {
        if (foamAddContainer != null)
        {
            // Animates away every child of the container, not only mapped foam. The indices stay
            // valid because each child is destroyed only when its 0.25 s tween ends.
            for (int i = 0; i < foamAddContainer.childCount; i++)
            {
                RemoveFoamAnim(foamAddContainer.GetChild(i));
            }
        }
        ClearFoamData();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        // This static slot is what DisableCurrentFoamTool and ResetStatus clear.
        currentTool = this;

        if (foam_particle)
        {
            foam_particle.Play();
        }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        AddFoam(drag.triggerPos.position);
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        isFirstAddFoam = true;
        if (foam_particle)
        {
            foam_particle.Stop();
        }
    }

    public static void DisableCurrentFoamTool()
    {
        // Only a FoamTool is released; any other current tool is left as it is.
        if (BaseTool.currentTool != null && BaseTool.currentTool is FoamTool)
        {
            BaseTool.currentTool.ResetAnim();
            var tmpTool = (BaseTool.currentTool as FoamTool);
            BaseTool.currentTool = null;
            // The default sprite is restored only when a used sprite is configured.
            if (tmpTool.tool_used_sprite != null)
            {
                tmpTool.tool_default_Image.sprite = tmpTool.m_tool_default_sprite;
            }
        }
    }

    public override void ResetStatus()
    {
        // Does not call base.ResetStatus; instead it stops the drag sound by path and by id and
        // restores the default sprite itself.
        ResetAnim();
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        if (dragingToolSound && !string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
        }

        if (tool_default_Image)
        {
            tool_default_Image.sprite = m_tool_default_sprite;
        }

        if (!keepStatus)
        {
            for (int i = 0; i < foamAddContainer.childCount; i++)
            {
                RemoveFoamAnim(foamAddContainer.GetChild(i));
            }
            // Clears the slot when any FoamTool holds it, not only this one.
            if (BaseTool.currentTool != null && BaseTool.currentTool is FoamTool)
            {
                BaseTool.currentTool = null;
            }
            ClearFoamData();
        }
    }

    public override void InitStatus()
    {
    }

    public void AddFoam(Vector3 worldPos)
    {
        // Distances are measured in the container's local space, the same space as the check
        // points.
        Vector2 toolPos = foamAddContainer.InverseTransformPoint(worldPos);
        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            Vector2 zonePoint = foamZonePoints[i];
            string pointName = zonePoint.x + "-" + zonePoint.y;
            if (!foamsDictionary.ContainsKey(pointName))
            {
                // The reach is gridSize.x * 0.01: a grid size of 50 gives 0.5 local units, and
                // several free points inside it can get foam in one call.
                if (Vector2.Distance(toolPos, zonePoint) < checkData.gridSize.x * 0.01f)
                {
                    Transform foam = Instantiate(foamPrefab);
                    foam.SetParent(foamAddContainer);
                    foam.localScale = Vector3.zero;
                    // Unlike AddAllFoam, z is 0 for every foam added here.
                    foam.localPosition = new Vector3(zonePoint.x + UnityEngine.Random.Range(-randomOffset, randomOffset), zonePoint.y + UnityEngine.Random.Range(-randomOffset, randomOffset), 0);
                    foam.DOScale(foamPrefab.localScale.x + UnityEngine.Random.Range(-randomScale, randomScale), 0.3f);
                    foamsDictionary[pointName] = foam;

                    if (bobbleTyle == BobbleType.FadeOut)
                    {
                        var sprite = foam.GetComponent<SpriteRenderer>();
                        if (sprite)
                        {
                            // With FadeOut, after Helper.DelayCall's delay of 1, the area around
                            // the same world position is cleared using the add radius. This
                            // removes whatever foam is there by then, not only this one.
                            Helper.DelayCall(1, () =>
                            {
                                RemoveFoam(worldPos, checkData.gridSize.x * 0.01f);
                            });
                        }
                    }

                    if (addFoamSound)
                    {
                        AudioManager.Instance.PlaySoundEffect(addFoamSound);
                    }
                    else if (!string.IsNullOrEmpty(addFoamSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
                    }
                    // Coverage is measured against all check points. With 100 points, onFirstAdd
                    // fires on the 11th to 14th foam, and only if a step lands inside that window.
                    var cur_rate = (float)foamsDictionary.Count / checkData.checkPoints.Count;
                    if (cur_rate > 0.1f && cur_rate < 0.15f && isFirstAddFoam)
                    {
                        onFirstAdd.Invoke();
                        isFirstAddFoam = false;
                    }
                    // With the default 0.95 and 100 points, the 95th foam completes the tool, and
                    // the return stops adding further points in this call.
                    if (!is_complete && cur_rate >= addFoamCompleteRate)
                    {
                        is_complete = true;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// onAddComplete fires only here; reaching full coverage in AddFoam does not call it.
    /// </summary>
    public void AddComplete()
    {
        onAddComplete.Invoke();
    }

    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        Vector2 toolPos = foamAddContainer.InverseTransformPoint(worldPos);
        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            Vector2 zonePoint = foamZonePoints[i];
            string pointName = zonePoint.x + "-" + zonePoint.y;
            if (foamsDictionary.ContainsKey(pointName))
            {
                // The map entry is removed at once, so the same foam cannot be removed twice while
                // its animation runs.
                if (Vector2.Distance(toolPos, zonePoint) < radius)
                {
                    RemoveFoamAnim(foamsDictionary[pointName]);
                    foamsDictionary.Remove(pointName);
                }
            }
        }
    }

    public void ResetFirstRemoveFoam()
    {
        isFirstRemoveFoam = true;
    }

    private void RemoveFoamAnim(Transform foam)
    {
        if (isFirstRemoveFoam)
        {
            isFirstRemoveFoam = false;
            onFirstClean.Invoke();
        }

        if (removeFoamSound)
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSound);
        }
        else if (!string.IsNullOrEmpty(removeFoamSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }

        // isDropFoam takes precedence over FadeOut, and the drop moves the foam to a local y of -6
        // wherever it started.
        if (isDropFoam)
        {
            foam.DOLocalMoveY(-6f, 0.25f).OnComplete(() =>
            {
                Destroy(foam.gameObject);
            });
        }
        else if (bobbleTyle == BobbleType.FadeOut)
        {
            // FadeOut expects each foam to carry a SpriteRenderer.
            foam.GetComponent<SpriteRenderer>().DOFade(0, 0.25f).OnComplete(() =>
            {
                Destroy(foam.gameObject);
            });
        }
        else
        {
            foam.DOScale(0f, 0.25f).OnComplete(() =>
            {
                Destroy(foam.gameObject);
            });
        }

    }

    /// <summary>
    /// Forgets the mapped foam without touching the objects, so callers animate them away first.
    /// </summary>
    public void ClearFoamData()
    {
        foamsDictionary.Clear();
    }

    void OnDisable()
    {
    }
}
