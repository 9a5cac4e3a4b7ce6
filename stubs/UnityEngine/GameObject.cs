// Stand-in for UnityEngine.GameObject (Unity 4): components, activity, component lookup and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _Components = new List<Component>();
        internal bool _ActiveSelf = true;
        internal bool _Live;
        internal Prefab.Node _Source;
        private readonly Transform _Transform;

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>A live object is in Engine.Objects and gets messages; a prefab template is not live.</summary>
        internal GameObject(string name, bool live)
        {
            this.name = name;
            _Transform = new Transform();
            _Transform._GameObject = this;
            _Components.Add(_Transform);
            if (live)
            {
                Engine.MakeLive(this);
            }
        }

        public Transform transform { get { return _Transform; } }

        public bool activeSelf { get { return _ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _Transform; t != null; t = t._Parent)
                {
                    if (!t._GameObject._ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _ActiveSelf)
            {
                return;
            }
            bool was = activeInHierarchy;
            _ActiveSelf = value;
            Engine.ActiveChanged(this, was);
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Unity refuses a second Transform and returns null; this stub adds any component
            // type, a second Transform too.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._GameObject = this;
            _Components.Add(c);
            if (_Live)
            {
                Engine.ComponentAdded(c);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            return _Components.FindAll(type.IsInstanceOfType).ToArray();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c);
        }

        /// <summary>Unity 4: depth first, self included, active objects only.</summary>
        public Component GetComponentInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            Collect(type, false, true, found);
            return found.Count > 0 ? found[0] : null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<Component> found = new List<Component>();
            Collect(typeof(T), includeInactive, false, found);
            return found.ConvertAll(c => (T)c).ToArray();
        }

        private bool Collect(Type type, bool includeInactive, bool firstOnly, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in _Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in _Transform._Children.ToArray())
            {
                if (child._GameObject.Collect(type, includeInactive, firstOnly, found))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value);
        }

        #endregion
    }
}
