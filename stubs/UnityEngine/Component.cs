// Stand-in for UnityEngine.Component, Behaviour, Collider, BoxCollider and Camera (Unity 4).

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _GameObject;

        public GameObject gameObject { get { return _GameObject; } }

        public Transform transform { get { return _GameObject.transform; } }

        public override string name
        {
            get { return _GameObject.name; }
            set { _GameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return _GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return _GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return _GameObject.GetComponentsInChildren<T>();
        }
    }

    /// <summary>A disabled behaviour gets no Start, Update or FixedUpdate (coroutines and invokes go on, as in Unity).</summary>
    public class Behaviour : Component
    {
        [field: SerializeField]
        public bool enabled { get; set; } = true;
    }

    /// <summary>No physics: colliders only hold what the UI code sets (NGUI's input stand-in may read them).</summary>
    public class Collider : Component
    {
        [field: SerializeField]
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField]
        public Vector3 size { get; set; } = Vector3.one;

        [field: SerializeField]
        public Vector3 center { get; set; }
    }

    public class Camera : Behaviour
    {
        private static Camera _Main;

        /// <summary>Made on first use as a live object "Main Camera".</summary>
        public static Camera main
        {
            get
            {
                // Unity gives null without an enabled MainCamera-tagged camera; this never does.
                if (_Main == null)
                {
                    _Main = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return _Main;
            }
        }

        // No projection here: world, viewport and screen space are one space (UI coordinates, origin at the screen's
        // centre), so the conversions are the identity and the code's Viewport/World round trips give the position back.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // Unity projects through the camera; this ray always starts at the point, facing +z.
            return new Ray(position, new Vector3(0, 0, 1));
        }
    }
}
