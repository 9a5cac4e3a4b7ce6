// Stand-in for UnityEngine.MonoBehaviour (Unity 4): coroutines and invokes, run by Engine.Frame on simulated time.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _Awoken;
        internal bool _Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        /// <summary>As in Unity, the method (0 or 1 parameter) is called; only an IEnumerator result is scheduled.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!Engine.CanRunCoroutine(this))
            {
                return null;
            }
            Coroutine started = null;
            if (!Engine.Dispatch(this, methodName, value, methodName, ref started))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            }
            return started;
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvokes(this, methodName);
        }
    }
}
