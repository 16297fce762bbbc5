// Stand-in for UnityEngine's Behaviour: a component that can be enabled and disabled (OnDisable on scripts).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (value == m_enabled) return;
                m_enabled = value;
                if (!value && this is MonoBehaviour mb && mb.m_awakened && !m_destroyed && gameObject.activeInHierarchy) Player.Message(mb, "OnDisable");
            }
        }
    }
}
