// Stand-in for the Unity engine: MonoBehaviour, coroutines and yield instructions (Unity 6 API), limited to the members TankBattles calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Script component. Messages (Awake, Start, Update, LateUpdate, OnDestroy) are found by name on the subclass.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_StartQueued;
        internal Action m_Update, m_LateUpdate;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                // On an inactive or destroyed object this stub logs a warning and returns a
                // coroutine that is already finished, whereas Unity reports the same case as an
                // error.
                Debug.LogWarning($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return new Coroutine(this, routine) { done = true };
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in m_Coroutines.ToArray()) c.Stop();
            m_Coroutines.Clear();
        }

    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Realtime, ScaledTime, EndOfFrame, Other }

        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal int waitFrame;
        internal double waitUntil;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Stop()
        {
            done = true;
            owner?.m_Coroutines.Remove(this);
        }

        internal bool OwnerAlive => owner == null || (!owner.m_Destroyed && owner.m_GameObject != null && owner.m_GameObject.activeInHierarchy);

        /// <summary>Whether the coroutine should resume in the given phase of the current frame.</summary>
        internal bool Due(bool endOfFrame)
        {
            if (done) return false;
            switch (wait)
            {
                case Wait.EndOfFrame: return endOfFrame;
                case Wait.NextFrame: return !endOfFrame && Time.frameCount > waitFrame;
                case Wait.Realtime: return !endOfFrame && Time.frameCount > waitFrame && Time.realtimeSinceStartup >= waitUntil;
                case Wait.ScaledTime: return !endOfFrame && Time.frameCount > waitFrame && Time.time >= waitUntil;
                case Wait.Other: return !endOfFrame && (waitFor == null || waitFor.done);
                default: return false;
            }
        }

        /// <summary>Runs the enumerator up to its next yield (nested enumerators run to completion first).</summary>
        internal void Step()
        {
            if (done) return;
            if (!OwnerAlive) { Stop(); return; }
            wait = Wait.None;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return; // stopped from inside
                if (!more) { stack.Pop(); continue; }
                var cur = top.Current;
                switch (cur)
                {
                    case null:
                        wait = Wait.NextFrame; waitFrame = Time.frameCount; return;
                    case IEnumerator nested:
                        stack.Push(nested); continue;
                    case WaitForSecondsRealtime r:
                        wait = Wait.Realtime; waitFrame = Time.frameCount; waitUntil = Time.realtimeSinceStartup + r.seconds; return;
                    case WaitForSeconds s:
                        wait = Wait.ScaledTime; waitFrame = Time.frameCount; waitUntil = Time.time + s.seconds; return;
                    case WaitForEndOfFrame _:
                        wait = Wait.EndOfFrame; return;
                    case Coroutine other:
                        wait = Wait.Other; waitFor = other; return;
                    default:
                        wait = Wait.NextFrame; waitFrame = Time.frameCount; return;
                }
            }
            Stop();
        }
    }

    /// <summary>All running coroutines, resumed by the frame loop.</summary>
    internal static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();

        internal static void Add(Coroutine c) => all.Add(c);
        internal static void Clear() => all.Clear();

        internal static void Resume(bool endOfFrame)
        {
            all.RemoveAll(c => c.done);
            var snapshot = all.ToArray();
            foreach (var c in snapshot)
            {
                if (c.done) continue;
                if (!c.OwnerAlive) { c.Stop(); continue; }
                if (c.Due(endOfFrame)) c.Step();
            }
        }
    }

    /// <summary>
    /// Unity derives WaitForSecondsRealtime from CustomYieldInstruction, so there it is itself an
    /// IEnumerator; here it is a plain YieldInstruction that only the coroutine stepper recognises,
    /// so code that iterates it or tests it as an IEnumerator behaves differently.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
