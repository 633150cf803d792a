// Stand-in for the Unity engine: AudioSource and AudioClip, silent sound that keeps its play state; not Unity's code.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Not a Unity member: a silent clip of the given length stands in for a missing sound.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_StartedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && (clip == null || Time.time - m_StartedAt >= clip.length / System.Math.Max(pitch, 0.01f)))
                    m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            m_Playing = clip != null;
            m_StartedAt = Time.time;
        }

        public void Stop() { m_Playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
