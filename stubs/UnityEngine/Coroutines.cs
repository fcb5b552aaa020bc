// Stand-in for the Unity engine API: coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is fixed at true in this stub, so a yielded AsyncOperation lets its coroutine go
        /// on at the next check; in Unity it stays false until the operation has finished.
        /// </summary>
        public virtual bool isDone => true;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal bool m_Done;
        internal Coroutine(MonoBehaviour owner, IEnumerator root) { m_Owner = owner; m_Root = root; m_Stack.Push(root); }
    }
}

namespace UnityStandIn
{
    using UnityEngine;

    internal enum Phase { Fixed, Normal, EndOfFrame }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            Running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var c in Running.Where(c => ReferenceEquals(c.m_Owner, owner) && ReferenceEquals(c.m_Root, routine)).ToArray()) Finish(c);
        }
        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c == null) return;
            Finish(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in Running.Where(c => ReferenceEquals(c.m_Owner, owner)).ToArray()) Finish(c);
        }
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            Running.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction))
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = cur;
                c.m_WaitFrame = Time.frameCount;
                return;
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.m_Wait;
            switch (phase)
            {
                case Phase.Fixed: return w is WaitForFixedUpdate;
                case Phase.EndOfFrame: return w is WaitForEndOfFrame;
            }
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
            if (w is Coroutine other) return other.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            return c.m_WaitFrame < Time.frameCount;
        }

        internal static void Resume(Phase phase)
        {
            var ready = Running.Where(c =>
            {
                try { return Ready(c, phase); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; return false; }
            }).ToArray();
            Running.RemoveAll(c => c.m_Done);
            foreach (var c in ready)
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || c.m_Owner.m_GameObject == null || !c.m_Owner.m_GameObject.activeInHierarchy) { Finish(c); continue; }
                Advance(c);
            }
        }
    }
}
