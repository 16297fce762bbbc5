/*
 * Base for objects that react when a tool touches them. OnTrigger counts contacts. When the count
 * reaches MAX_CONTACT_TIME, it resets the count, stores the tool and heal type, calls the abstract
 * OnMaxContact, and raises onFirstTrigger on the first such round only. Reset clears both the
 * count and the contact flag.
 */
using UnityEngine;
using UnityEngine.Events;
public abstract class BaseTriggerController : MonoBehaviour
{
    /// <summary>
    /// With the default of 1, every OnTrigger call reaches the limit at once.
    /// </summary>
    public int MAX_CONTACT_TIME = 1;
    public UnityEvent onFirstTrigger;
    int tool_contact_times = 0;
    public bool IS_TRIGGER_ONCE = false; //一次性触发器
    /// <summary>
    /// Becomes true after the first OnMaxContact; it blocks later calls when IS_TRIGGER_ONCE is set
    /// and keeps onFirstTrigger from repeating.
    /// </summary>
    private bool is_contact;
    private int m_heal_type;
    protected GameObject m_tool;
    protected bool isFinish;
    public bool IsFinish()
    {
        return isFinish;
    }
    protected virtual void Start()
    {
    }

    public int GetHealType()
    {
        return m_heal_type;
    }
    void Update()
    {

    }

    public GameObject GetTool()
    {
        return m_tool;
    }

    /// <summary>
    /// Lets a subclass tell the stored tool's CollisionTriggerTool that it has been used.
    /// </summary>
    protected void OnTriggerTool()
    {
        if (m_tool)
        {
            var collisionTool = m_tool.GetComponent<CollisionTriggerTool>();
            collisionTool.OnTrigger();
        }
    }

    public abstract void OnMaxContact();

    /// <summary>
    /// 是否到达最大接触次数
    /// </summary>
    public bool IsMaxContact()
    {
        return tool_contact_times >= MAX_CONTACT_TIME;
    }

    public void AddContactTime()
    {
        tool_contact_times += 1;

    }
    void ResetContactTime()
    {
        tool_contact_times = 0;
    }


    public virtual void Reset()
    {
        ResetContactTime();
        is_contact = false;
    }
    public virtual void OnTrigger(GameObject tool, int healType = 0)
    {
        if (is_contact && IS_TRIGGER_ONCE)
        {
            return;
        }
        AddContactTime();
        if (IsMaxContact())
        {
            ResetContactTime();
           // A null tool leaves the tool stored by an earlier call in place.
           if (tool)
            {
                this.m_tool = tool;
            }
            this.m_heal_type = healType;
            OnMaxContact();
            if (onFirstTrigger != null && !is_contact)
            {
                onFirstTrigger.Invoke();
            }

            is_contact = true;
        }
    }
}
