// Stand-in for the Unity engine's Object: the base of engine objects, with Unity's truth test.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }
    }
}
