// The engine's plain stand-in: ParticleSystem as a plain state holder (no particles).
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Playing, m_Paused;
        float m_Start;
        public float duration = 5f, startSpeed = 5f, startSize = 1f, startRotation, gravityModifier;
        public Color startColor = Color.white;
        public bool loop = true;
        public bool isPlaying => m_Playing && !m_Paused && (loop || Time.time - m_Start < duration);
        public float time => m_Playing ? Time.time - m_Start : 0;
        void Each(bool withChildren, Action<ParticleSystem> a) { if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) a(p); else a(this); }
        public void Play() { Play(true); }
        /// <summary>
        /// Play restarts time at zero even after Pause here, while Unity's Play resumes a paused
        /// system from its previous time.
        /// </summary>
        public void Play(bool withChildren) { Each(withChildren, p => { p.m_Playing = true; p.m_Paused = false; p.m_Start = Time.time; }); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Each(withChildren, p => p.m_Playing = false); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { Each(withChildren, p => p.m_Paused = true); }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }
}
