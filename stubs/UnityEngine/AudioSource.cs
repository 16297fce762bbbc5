// Stand-in for UnityEngine's AudioSource: a clip plays for its length in frame time (unscaled); no sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool m_playing;
        double m_end, m_shotsEnd;

        static double Now => Time.s_unscaledTime;
        bool CanPlay => enabled && gameObject.activeInHierarchy;
        public bool isPlaying => m_playing && (loop || Now < m_end) || Now < m_shotsEnd;

        public void Play()
        {
            if (clip == null || !CanPlay) return;
            m_playing = true;
            m_end = Now + clip.length;
        }

        /// <summary>
        /// volumeScale, like volume, is ignored here. Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && CanPlay && Now + clip.length > m_shotsEnd) m_shotsEnd = Now + clip.length;
        }

        public void Stop()
        {
            m_playing = false;
            m_shotsEnd = 0;
        }
    }
}
