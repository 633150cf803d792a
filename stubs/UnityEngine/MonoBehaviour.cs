// Stand-in for the Unity engine: MonoBehaviour, the base of every game script, and its coroutines; not Unity's code.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awake, m_Live, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool m_Done;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
