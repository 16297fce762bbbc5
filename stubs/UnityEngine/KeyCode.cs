// Stand-in for UnityEngine's KeyCode: the keys the scripts ask about.
namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }
}
