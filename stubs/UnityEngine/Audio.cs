// The engine's plain stand-in: audio sources as plain state holders (no sound); play time follows the loop's clock; a non-looping clip stops by itself at its end, its time back at 0, as the engine's does.
namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public sealed class AudioSource : Behaviour
    {
        float m_Started = -1f, m_Offset;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;
        public int priority = 128;
        float Elapsed => Time.realtimeSinceStartup - m_Started + m_Offset;
        public bool isPlaying => m_Started >= 0 && clip != null && (loop || clip.length <= 0 || Elapsed < clip.length);
        public float time
        {
            get { if (m_Started < 0) return m_Offset; float t = Elapsed; return clip == null || clip.length <= 0 ? t : loop ? t % clip.length : t < clip.length ? t : 0; }
            set { m_Offset = value; if (m_Started >= 0) m_Started = Time.realtimeSinceStartup; }
        }
        public void Play() { m_Started = Time.realtimeSinceStartup; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { m_Started = -1f; m_Offset = 0; }
        public void Pause() { m_Offset = time; m_Started = -1f; }
    }
}
