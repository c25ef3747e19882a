// Stand-in for the Unity engine: ParticleSystem (no particles; it keeps whether it plays and its playback time).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        float m_PlaybackSpeed = 1f;
        bool m_Playing;
        float m_Time, m_Since;

        /// <summary>Seconds played; a system that does not loop stops at its duration.</summary>
        public float time
        {
            get
            {
                if (!m_Playing) return m_Time;
                float t = m_Time + (Time.time - m_Since) * m_PlaybackSpeed;
                return loop ? (duration > 0f ? t % duration : 0f) : Mathf.Min(t, duration);
            }
        }

        public bool isPlaying { get { return m_Playing && (loop || time < duration); } }

        public float playbackSpeed
        {
            get { return m_PlaybackSpeed; }
            set
            {
                Rebase();
                m_PlaybackSpeed = value;
            }
        }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return Each(withChildren, p => p.isPlaying); }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            Each(withChildren, p =>
            {
                if (!p.isPlaying)
                {
                    p.m_Time = 0f;
                    p.m_Since = Time.time;
                    p.m_Playing = true;
                }
                return false;
            });
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            Each(withChildren, p =>
            {
                p.m_Playing = false;
                p.m_Time = 0f;
                return false;
            });
        }

        void Rebase()
        {
            m_Time = time;
            m_Since = Time.time;
        }

        // True when the test holds for this system or, with children, for any system below it.
        bool Each(bool withChildren, System.Func<ParticleSystem, bool> test)
        {
            bool any = false;
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) any |= test(p);
            return any;
        }
    }
}
