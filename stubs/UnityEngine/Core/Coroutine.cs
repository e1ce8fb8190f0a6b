// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_until;
        public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_p;
        public WaitUntil(Func<bool> predicate) { m_p = predicate; }
        public override bool keepWaiting => !m_p();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_p;
        public WaitWhile(Func<bool> predicate) { m_p = predicate; }
        public override bool keepWaiting => m_p();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, FixedUpdate, EndOfFrame, Other }
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal bool done;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        Wait m_wait;
        int m_frame;
        double m_until;
        Coroutine m_other;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, method = method };
            c.m_stack.Push(routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        // Runs until the next yield and records what it waits for.
        void Step()
        {
            while (!done)
            {
                var e = m_stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception x) { Engine.LogException(x); done = true; return; }
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) done = true;
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_frame = Time.frameCount; m_other = null; m_wait = Wait.Other;
                // Any other yielded value, including a YieldInstruction not listed here, waits
                // only one frame in this stub, while Unity waits on an AsyncOperation until it
                // completes.
                if (y is WaitForSeconds w) m_until = Time.timeDouble + w.m_Seconds;
                else if (y is WaitForFixedUpdate) m_wait = Wait.FixedUpdate;
                else if (y is WaitForEndOfFrame) m_wait = Wait.EndOfFrame;
                else if (y is Coroutine c) m_other = c;
                else m_wait = Wait.Frame;
                return;
            }
        }
        bool Ready(Wait phase)
        {
            if (done) return false;
            // Only destruction of the owner ends the routine here; unlike Unity, which stops
            // coroutines when their GameObject is deactivated, this stub keeps running them on an
            // inactive object.
            if (owner.m_destroyed) { done = true; return false; }
            if (m_wait != Wait.Other) return m_wait == phase && (phase != Wait.Frame || Time.frameCount > m_frame);
            if (phase != Wait.Frame || Time.frameCount <= m_frame) return false;
            return m_other != null ? m_other.done : Time.timeDouble >= m_until - 1e-6;
        }
        internal static void Resume(Wait phase)
        {
            foreach (var c in Engine.coroutines.ToArray()) if (c.Ready(phase)) c.Step();
        }
    }
}
