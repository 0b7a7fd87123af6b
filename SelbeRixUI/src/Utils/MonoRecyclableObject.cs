using UnityEngine;

namespace SelbeRix.Utils
{
    /// <summary>
    /// A pooled object: recyclable when the pool may take it back, exposed while it is in use.
    /// </summary>
    public abstract class MonoRecyclableObject : MonoBehaviour
    {
        private bool _isRecyclable;

        private bool _isExposed;

        public abstract void IRecycledInit(object arg = null);

        public abstract void IRecycledReset(object arg = null);

        public void SetRecyclable()
        {
            _isRecyclable = true;
        }

        public void SetUnrecyclable()
        {
            _isRecyclable = false;
        }

        public void SetExposed()
        {
            _isExposed = true;
        }
    }
}
