// Stand-in for the Unity engine's coroutines: Coroutine, YieldInstruction, WaitForSeconds and
// AsyncOperation. A coroutine runs to its first yield at once; then a null or number waits one
// frame, WaitForSeconds waits game time, a WWW waits until it is done, a Coroutine (or an
// IEnumerator, run as a coroutine) waits until it ends. An exception ends only that coroutine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator _routine;
        internal bool done;
        private object _waitFor;
        private int _resumeFrame;
        private double _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _routine = routine;
        }

        internal bool ready
        {
            get
            {
                if (_waitFor is WWW www) return www.isDone;
                if (_waitFor is Coroutine c) return c.done;
                return EngineLoop.frame >= _resumeFrame && Time.now >= _resumeTime;
            }
        }

        internal void Advance()
        {
            if (done) return;
            try
            {
                if (!_routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e.ToString());
                return;
            }
            object yielded = _routine.Current;
            _waitFor = null;
            _resumeFrame = EngineLoop.frame + 1;
            _resumeTime = yielded is WaitForSeconds w ? Time.now + w.seconds : 0;
            if (yielded is WWW || yielded is Coroutine) _waitFor = yielded;
            else if (yielded is IEnumerator nested) _waitFor = owner.StartCoroutine(nested);
        }
    }
}
