// Stand-in for UnityEngine's Animator: remembers the state last played; no animation runs.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string currentState { get; private set; }
        public void Play(string stateName) { currentState = stateName; }
    }
}
