// Stand-in for UnityEngine's MonoBehaviour: a script with lifecycle messages, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awakened, m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(c => c.m_owner == this && c.m_routine == routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.Stop(c => c == routine);
        public void StopAllCoroutines() => Coroutine.Stop(c => c.m_owner == this);

        /// <summary>
        /// When due, a method that is not found is skipped silently here; Unity logs an error for
        /// it.
        /// </summary>
        public void Invoke(string methodName, float time) => Player.s_invokes.Add((this, methodName, Time.s_time + time));
        public void CancelInvoke(string methodName) => Player.s_invokes.RemoveAll(i => i.Item1 == this && i.Item2 == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
