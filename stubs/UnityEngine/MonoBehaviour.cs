// Stand-in for Unity's UnityEngine.MonoBehaviour, Coroutine and the yield instructions (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines are modelled as a stack of enumerators registered in EngineLoop.coroutines:
    /// StartCoroutine runs the routine at once to its first yield, a yielded IEnumerator is pushed
    /// and run nested, and any other yield records a wait on frame, game time, another coroutine or
    /// a WWW download. Ready reports when that wait is over, and Stop only clears the running flag.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnableCalled, started;

        /// <summary>Runs the routine at once up to its first yield; it stops when the object is deactivated or destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.coroutines.ToArray()) if (c.owner == (object)this) c.Stop();
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool running = true;
        internal EngineLoop.Phase phase;
        internal int minFrame;
        private double due;
        private Coroutine waitFor;
        private WWW www;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop() { running = false; }

        internal bool Ready
        {
            get
            {
                return EngineLoop.frameCount >= minFrame && EngineLoop.gameTime >= due - 1e-6
                    && (waitFor == null || !waitFor.running) && (www == null || www.isDone);
            }
        }

        /// <summary>Resumes the innermost routine; a yielded IEnumerator runs nested at once.</summary>
        internal void Step()
        {
            while (running && stack.Count > 0)
            {
                if (owner == null) { running = false; return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); running = false; return; }
                if (!running) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                Wait(y);
                return;
            }
            running = false;
        }

        private void Wait(object y)
        {
            waitFor = y as Coroutine;
            www = y as WWW;
            due = y is WaitForSeconds w ? EngineLoop.gameTime + w.seconds : 0;
            phase = y is WaitForFixedUpdate ? EngineLoop.Phase.Fixed : y is WaitForEndOfFrame ? EngineLoop.Phase.EndOfFrame : EngineLoop.Phase.Coroutines;
            var cur = EngineLoop.phase;
            minFrame = EngineLoop.frameCount + (phase != EngineLoop.Phase.Coroutines && cur != EngineLoop.Phase.None && cur < phase ? 0 : 1);
        }
    }
}
