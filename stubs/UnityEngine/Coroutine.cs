// Stand-in for Unity's coroutine types (engine not rebuilt): Coroutine, YieldInstruction, WaitForSeconds
// and WaitForEndOfFrame, run on the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) => _seconds = seconds;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Routine }
        internal static readonly List<Coroutine> All = new List<Coroutine>();

        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _methodName;
        internal bool _done;
        Wait _wait;
        int _frame;
        double _resumeAt;
        Coroutine _waitFor;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner._gameObject._activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _routine = routine, _methodName = methodName };
            All.Add(c);
            c.Advance();
            return c;
        }

        void Advance()
        {
            while (!_done)
            {
                bool more = false;
                try { more = _routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, _owner); }
                if (!more || _done) { Stop(); return; }
                _frame = Time.frameCount;
                switch (_routine.Current)
                {
                    case WaitForSeconds w: _wait = Wait.Seconds; _resumeAt = Time._time + w._seconds; return;
                    case WaitForEndOfFrame _: _wait = Wait.EndOfFrame; if (!Engine.InStep || Engine.EndOfFrame) _frame++; return;
                    case Coroutine co: if (co._done) continue; _wait = Wait.Routine; _waitFor = co; return;
                    case IEnumerator e:
                        var child = Start(_owner, e, null);
                        if (child == null || child._done) continue;
                        _wait = Wait.Routine; _waitFor = child; return;
                    // Any other yielded value waits exactly one frame. Unity instead waits for
                    // what such an instruction stands for, for example the next fixed step for
                    // WaitForFixedUpdate.
                    default: _wait = Wait.Frame; return;
                }
            }
        }

        internal void Stop()
        {
            if (_done && !All.Contains(this)) return;
            _done = true;
            All.Remove(this);
            foreach (var w in All.ToArray())
                if (!w._done && w._wait == Wait.Routine && w._waitFor == this) w.Advance();
        }

        // Resumes, in start order, the coroutines waiting on the given kind of moment whose time has come.
        internal static void Resume(Wait phase)
        {
            if (All.Count == 0) return;
            foreach (var c in All.ToArray())
            {
                if (c._done) continue;
                bool go = phase == Wait.Frame ? Time.frameCount > c._frame && (c._wait == Wait.Frame
                        || c._wait == Wait.Seconds && Time._time + 1e-6 >= c._resumeAt)
                    : c._wait == phase && (phase != Wait.EndOfFrame || Time.frameCount >= c._frame);
                if (go) c.Advance();
            }
        }

        internal static void StopWhere(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in All.ToArray()) if (c._owner == (object)owner && match(c)) c.Stop();
        }
        internal static void StopAll(MonoBehaviour owner) => StopWhere(owner, c => true);
        internal static void StopAllOn(GameObject go)
        {
            if (All.Count == 0) return;
            foreach (var c in All.ToArray()) if (c._owner._gameObject == (object)go) c.Stop();
        }
    }
}
