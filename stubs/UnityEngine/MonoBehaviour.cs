// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions (Unity engine, not
// available here): coroutines are resumed by EngineHost.Step after Update, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_on, m_started;
        internal readonly List<Coroutine> m_routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = null;
            for (Type t = GetType(); t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == methodName && mi.GetParameters().Length <= 1 && typeof(IEnumerator).IsAssignableFrom(mi.ReturnType)) { m = mi; break; }
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name + "!"); return null; }
            if (m_go == null || !m_go.activeInHierarchy) return Begin(null, methodName);
            var r = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { value } : null, null);
            return Begin(r, methodName);
        }

        Coroutine Begin(IEnumerator routine, string method)
        {
            if (m_destroyed || m_go == null || !m_go.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(this, routine, method);
            m_routines.Add(co);
            EngineHost.s_coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(string methodName) { foreach (var c in m_routines.ToArray()) if (c.m_method == methodName) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_routines.ToArray()) if (c.m_root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_routines.ToArray()) c.Stop(); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly string m_method;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_wait;
        int m_waitFrame;
        float m_waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            m_owner = owner; m_root = routine; m_method = method;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            if (m_done) return;
            m_done = true;
            m_owner.m_routines.Remove(this);
        }

        internal bool WaitsOn(Coroutine c) => !m_done && ReferenceEquals(m_wait, c);

        internal bool Ready
        {
            get
            {
                if (m_done) return false;
                if (m_owner.m_destroyed || !m_owner.m_go.activeInHierarchy) { Stop(); return false; }
                if (Time.frameCount <= m_waitFrame) return false;
                switch (m_wait)
                {
                    case WaitForSeconds _: return Time.time >= m_waitUntil;
                    case Coroutine c: return c.m_done;
                    case AsyncOperation op: return op.isDone;
                    case WWW w: return w.isDone;
                    default: return true;
                }
            }
        }

        // Runs the routine up to its next yield (or its end).
        internal void Advance()
        {
            while (!m_done && m_stack.Count > 0)
            {
                var top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_done) return;
                if (!more) { m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_wait = y;
                m_waitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) m_waitUntil = Time.time + ws.m_seconds;
                // a finished routine, a done operation: go on at once within this frame
                if ((y is Coroutine c && c.m_done && c != this) || (y is AsyncOperation op && op.isDone) || (y is WWW w && w.isDone))
                    { m_waitFrame = -1; }
                return;
            }
            if (!m_done) { Stop(); EngineHost.ResumeWaiters(this); }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
}
