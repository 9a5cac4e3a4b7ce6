// Stand-in for Unity's yield instructions and coroutine handles (Unity 4).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _Seconds;

        public WaitForSeconds(float seconds)
        {
            _Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>Resources.UnloadUnusedAssets' result: already done (nothing is unloaded here).</summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs to its end first) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Fixed, EndOfFrame, Seconds, Routine }

        internal MonoBehaviour _Owner;
        internal string _Name;
        internal readonly Stack<IEnumerator> _Stack = new Stack<IEnumerator>();
        internal bool _Done;
        internal Wait _Wait;
        internal int _Frame;
        internal float _WakeTime;
        internal Coroutine _Other;

        /// <summary>Runs until the next yield that waits (or the end).</summary>
        internal void Step()
        {
            while (!_Done && _Stack.Count > 0)
            {
                IEnumerator top = _Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    _Done = true;
                    return;
                }
                if (!more)
                {
                    _Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    _Stack.Push(nested);
                    continue;
                }
                _Frame = Time.frameCount;
                _Other = y as Coroutine;
                _Wait = y is WaitForEndOfFrame ? Wait.EndOfFrame : y is WaitForFixedUpdate ? Wait.Fixed
                    : y is WaitForSeconds ? Wait.Seconds : _Other != null ? Wait.Routine : Wait.Frame;
                if (y is WaitForSeconds w)
                {
                    _WakeTime = Time.time + w._Seconds;
                }
                return;
            }
            _Done = true;
            Engine.Finished(this);
        }

        /// <summary>True when this coroutine may go on in the given phase of the current frame.</summary>
        internal bool Due(Wait phase)
        {
            switch (_Wait)
            {
                case Wait.EndOfFrame:
                    return phase == Wait.EndOfFrame;
                case Wait.Fixed:
                    return phase == Wait.Fixed && _Frame < Time.frameCount;
                case Wait.Seconds:
                    return phase == Wait.Frame && _Frame < Time.frameCount && Time.time >= _WakeTime;
                case Wait.Routine:
                    return phase == Wait.Frame && _Other._Done;
                default:
                    return phase == Wait.Frame && _Frame < Time.frameCount;
            }
        }
    }
}
