// The engine's plain stand-in: coroutines and what they wait on, stepped once a frame by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Work;
        internal bool m_Done, m_Begun;
        public bool isDone => m_Done;
        /// <summary>
        /// The whole work runs in one synchronous call once EngineLoop.Tick reaches this operation,
        /// so isDone goes straight from false to true. Unity's asynchronous operations run in the
        /// background and can span several frames.
        /// </summary>
        internal void Finish() { if (m_Begun) return; m_Begun = true; try { m_Work?.Invoke(); } finally { m_Done = true; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal string m_MethodName;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_Until;
        int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Root = routine; m_Stack.Push(routine); }
        internal void Stop() { m_Done = true; m_Owner.m_Coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Done) return false;
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || m_Frame == Time.frameCount) return false;
            switch (m_Wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= m_Until;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                case WWW w: return w.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            m_Frame = Time.frameCount;
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!more) { m_Stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator inner) { m_Stack.Push(inner); continue; }
                m_Wait = cur;
                if (cur is WaitForSeconds ws) m_Until = Time.time + ws.m_Seconds;
                return;
            }
            if (!m_Done) Stop();
        }
    }
}
