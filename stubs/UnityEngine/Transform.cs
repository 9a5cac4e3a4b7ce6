// Stand-in for UnityEngine.Transform (Unity 4): hierarchy and positions; no rotation, scale does not affect position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _Parent;
        internal readonly List<Transform> _Children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Parent's position + localPosition.</summary>
        public Vector3 position
        {
            get { return _Parent == null ? localPosition : _Parent.position + localPosition; }
            set { localPosition = _Parent == null ? value : value - _Parent.position; }
        }

        /// <summary>Setting keeps the local values; null makes the object a root.</summary>
        public Transform parent
        {
            get { return _Parent; }
            set
            {
                if ((object)value == _Parent)
                {
                    return;
                }
                bool was = _GameObject.activeInHierarchy;
                if (_Parent != null)
                {
                    _Parent._Children.RemoveAll(x => ReferenceEquals(x, this));
                }
                // The local position is kept, so the world position moves with the new parent,
                // unlike Unity 4, whose parent setter keeps the world position and recomputes the
                // local one.
                _Parent = value;
                if (value != null)
                {
                    value._Children.Add(this);
                }
                Engine.ActiveChanged(_GameObject, was);
            }
        }

        public int childCount { get { return _Children.Count; } }

        public Transform GetChild(int index)
        {
            return _Children[index];
        }

        /// <summary>A child by name, or by a path "a/b".</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t._Children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }
    }
}
