// The engine's plain stand-in: Animation, Animator and clips as plain state holders (no motion); a playing clip's time
// runs with the frames, calling its events as it passes them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    /// <summary>An event of a clip: at its time the Animation playing the clip calls the function on its object.</summary>
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "", stringParameter = "";
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    [Serializable]
    public struct Keyframe { public float time, value; }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time) { Keyframe a = keys[i - 1], b = keys[i]; float d = b.time - a.time; return d <= 0 ? b.value : Mathf.Lerp(a.value, b.value, (t - a.time) / d); }
            return keys[keys.Length - 1].value;
        }
    }

    public sealed class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public bool enabled;
        public float time, speed = 1f, weight, length;
        public int layer;
        public WrapMode wrapMode;
        internal bool m_Fresh;
    }

    public sealed class Animation : Behaviour
    {
        static readonly List<Animation> s_Playing = new List<Animation>();
        readonly List<AnimationState> m_States = new List<AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode;
        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name);
        public bool isPlaying => m_States.Any(s => s.enabled);
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
        public void AddClip(AnimationClip c, string newName)
        {
            RemoveClip(newName);
            m_States.Add(new AnimationState { clip = c, name = newName, length = c != null ? c.length : 0, wrapMode = c != null ? c.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string name) { m_States.RemoveAll(s => s.name == name); }
        public void RemoveClip(AnimationClip c) { m_States.RemoveAll(s => s.clip == c); }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public bool Play() { return clip != null ? Play(clip.name) : m_States.Count > 0 && Play(m_States[0].name); }
        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        public bool Play(string name, PlayMode mode)
        {
            var s = this[name];
            if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = this[name]; }
            if (s == null) return false;
            foreach (var o in m_States) if (mode == PlayMode.StopAll || o.layer == s.layer) o.enabled = false;
            s.enabled = true; s.time = 0; s.weight = 1; s.m_Fresh = true;
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
            return true;
        }

        /// <summary>
        /// The frame's step (EngineLoop): each playing state of an enabled Animation on an active object moves on; each
        /// event of its clip whose time it passes calls its function on the object's components (SendMessage, with the
        /// event's string); a clip that doesn't loop stops at its end (ClampForever holds it).
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Animation a in s_Playing.ToArray())
            {
                if (a.m_Destroyed || !a.m_States.Any(s => s.enabled)) { s_Playing.Remove(a); continue; }
                if (!a.isActiveAndEnabled) continue;
                foreach (AnimationState s in a.m_States.ToArray()) if (s.enabled) a.Advance(s, deltaTime * s.speed);
            }
        }

        void Advance(AnimationState s, float dt)
        {
            WrapMode wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            // PingPong counts as Loop here, so time restarts at zero, where Unity runs the clip
            // back and forth.
            bool loop = wrap == WrapMode.Loop || wrap == WrapMode.PingPong;
            float from = s.time, to = from + dt, len = s.length;
            for (bool first = s.m_Fresh; ; from = 0, to -= len, first = true)
            {
                s.m_Fresh = false;
                foreach (AnimationEvent e in s.clip != null ? s.clip.events : new AnimationEvent[0])
                {
                    if ((e.time > from || first && e.time == from) && e.time <= Math.Min(to, len)) gameObject.SendMessage(e.functionName, e.stringParameter);
                    if (!s.enabled || s.m_Fresh || m_Destroyed) return;
                }
                if (to < len || !loop || len <= 0) break;
            }
            s.time = to;
            if (to >= len && !loop && wrap != WrapMode.ClampForever) { s.enabled = false; s.time = 0; }
        }

        /// <summary>
        /// Switches at once with no blend, where Unity fades the states over the fade length.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
        /// <summary>
        /// With CompleteOthers while something plays, nothing is queued and the existing state is
        /// returned, where Unity queues a copy of the state to start when the others finish.
        /// </summary>
        public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue) { if (queue == QueueMode.PlayNow || !isPlaying) Play(name); return this[name]; }
        /// <summary>
        /// Only disables the states and keeps their time, where Unity's Stop also rewinds them.
        /// </summary>
        public void Stop() { foreach (var s in m_States) s.enabled = false; }
        public void Stop(string name) { var s = this[name]; if (s != null) s.enabled = false; }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The layers of its state machine; a placeholder's view names them ("set: &lt;name&gt; layers 3").</summary>
        public int layers = 1;
    }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Over = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimationClip this[string name] { get { m_Over.TryGetValue(name, out AnimationClip c); return c; } set { m_Over[name] = value; } }
    }

    public struct AnimatorStateInfo
    {
        /// <summary>
        /// Always false, where Unity compares the tag of the layer's current state.
        /// </summary>
        public bool IsTag(string tag) { return false; }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        readonly List<float> m_Weights = new List<float> { 1f };
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public int layerCount => Layers(runtimeAnimatorController);
        static int Layers(RuntimeAnimatorController c) { return c is AnimatorOverrideController o ? Layers(o.runtimeAnimatorController) : c == null ? 1 : c.layers; }
        public void SetBool(string n, bool v) { m_Params[n] = v; }
        public bool GetBool(string n) { return m_Params.TryGetValue(n, out object v) && v is bool b && b; }
        public void SetInteger(string n, int v) { m_Params[n] = v; }
        public void SetTrigger(string n) { m_Params[n] = true; }
        public float GetLayerWeight(int layer) { return layer >= 0 && layer < m_Weights.Count ? m_Weights[layer] : 0f; }
        public void SetLayerWeight(int layer, float w) { if (layer < 0 || layer >= layerCount) return; while (m_Weights.Count <= layer) m_Weights.Add(0f); m_Weights[layer] = w; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
        public void Rebind() { m_Params.Clear(); }
        string m_State = "";
        /// <summary>
        /// Only records the name and no state machine runs, where Unity moves the layer into that
        /// state.
        /// </summary>
        public void Play(string stateName) { m_State = stateName; }
    }
}
