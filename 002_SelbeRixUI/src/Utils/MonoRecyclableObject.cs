using UnityEngine;

namespace SelbeRix.Utils
{
    /// <summary>
    /// A pooled object: recyclable when the pool may take it back, exposed while it is in use.
    /// </summary>
    public abstract class MonoRecyclableObject : MonoBehaviour
    {
        public bool IsRecyclable { get; private set; }

        public bool IsExposed { get; private set; }

        public abstract void IRecycledInit(object arg = null);

        public abstract void IRecycledReset(object arg = null);

        public void SetRecyclable()
        {
            IsRecyclable = true;
        }

        public void SetUnrecyclable()
        {
            IsRecyclable = false;
        }

        public void SetExposed()
        {
            IsExposed = true;
        }
    }
}
