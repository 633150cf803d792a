// Stand-in for the Unity engine: Animation, which keeps each state's settings; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationState
    {
        public string name { get; set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        [NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                if (m_States == null) m_States = new Dictionary<string, AnimationState>();
                AnimationState s;
                if (!m_States.TryGetValue(name, out s))
                {
                    s = new AnimationState();
                    s.name = name;
                    m_States[name] = s;
                }
                return s;
            }
        }

        /// <summary>
        /// An empty body: nothing fades or plays, unlike Unity's CrossFade. CrossFadeQueued below
        /// queues nothing either and only returns the named state.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { }

        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            return this[animation];
        }
    }
}
