// Stand-in for the Unity engine: ParticleEmitter, whose particles live for a while after emitting stops; not Unity's code.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        bool m_Emit;
        float m_StoppedAt = float.NegativeInfinity;

        public float maxEnergy { get; set; } = 1f;
        public int maxEmission { get; set; } = 10;

        public bool emit
        {
            get { return m_Emit; }
            set
            {
                if (m_Emit && !value) m_StoppedAt = Time.time;
                m_Emit = value;
            }
        }

        public int particleCount { get { return m_Emit || Time.time - m_StoppedAt < maxEnergy ? maxEmission : 0; } }
    }
}
