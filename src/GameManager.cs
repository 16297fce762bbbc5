/// <summary>
/// Declares the event names passed to Messenger for unlock, popup and progress messages, and offers
/// a lazily created shared instance that holds no other state.
/// </summary>
public class GameManager
{
    public const string EVENT_UNLOCK_CONTENT = "event_unlock_content";

    public const string EVENT_UNLOCK_LEVEL = "event_unlock_level";

    public const string EVENT_UNLOCK_NOADS = "event_unlock_noAds";

    public const string EVENT_UNLOCK_FULL = "event_unlock_full";

    public const string EVENT_POPUP = "event_popup";

    public const string EVENT_UIEVENT_SET_PROGRESS = "EVENT_UIEVENT_SET_PROGRESS";

    private static GameManager m_Instance;

    public static GameManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameManager();
            }
            return m_Instance;
        }
    }
}
