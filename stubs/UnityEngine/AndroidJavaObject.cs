// Stand-in for UnityEngine's Java bridge: reached only on Android, so no Java class is behind it.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public T GetStatic<T>(string fieldName) => throw new System.PlatformNotSupportedException("Java objects exist only on Android.");
    }
}
