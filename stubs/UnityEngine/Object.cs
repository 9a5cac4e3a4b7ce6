// Stand-in for UnityEngine.Object (Unity 4): name, Unity's `== null` for destroyed objects, Destroy, Instantiate.
using System;

namespace UnityEngine
{
    /// <summary>Marks a non-public field as serialised: prefab building fills it and Instantiate copies it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool _Destroyed;

        public virtual string name { get; set; } = "";

        private static bool IsNull(Object o)
        {
            return (object)o == null || o._Destroyed;
        }

        // Unity: a destroyed object equals null (and any other destroyed object).
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroyed at the end of the current (or next) Engine.Frame, as Unity does after the frame's updates.</summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static Object Instantiate(Object original)
        {
            return Prefab.Instantiate(original);
        }
    }
}
