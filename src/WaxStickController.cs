using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Shows wax on the stick and reports the first time it appears.
/// </summary>
public class WaxStickController : MonoBehaviour
{
    public Image wax;
    
    public UnityEvent on_show_wax_event;
    
    bool m_isShowWax;

    /// <summary>
    /// Hides the wax.
    /// </summary>
    public void HideWax()
    {
        wax.enabled = false;
        m_isShowWax = false;
    }

    /// <summary>
    /// Shows the wax.
    /// </summary>
    public void ShowWax()
    {
        wax.enabled = true;

        // Sound and event fire only on the hidden-to-shown change, so repeated contacts do not
        // replay them until HideWax runs.
        if(!m_isShowWax)
        {
            AudioManager.Instance.PlaySoundEffect("sound/wax1");
            if (on_show_wax_event != null)
                on_show_wax_event.Invoke();
        }

        m_isShowWax = true;
    }

    public bool IsShowWax()
    {
        return m_isShowWax;
    }

    // Use this for initialization
    void Start()
    {
        // Every stick starts without wax whatever the Image's state in the scene.
        HideWax();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
