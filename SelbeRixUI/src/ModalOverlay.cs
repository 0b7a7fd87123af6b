using System;
using UnityEngine;

namespace SelbeRix.UI
{
    /// <summary>
    /// The layer under the top modal dialog. Enter shows it; Exit calls back and removes it.
    /// </summary>
    public class ModalOverlay : MonoBehaviour
    {
        protected ViewManager viewManager;

        public void SetViewManager(ViewManager viewManager)
        {
            this.viewManager = viewManager;
        }

        public virtual void Enter()
        {
        }

        public virtual void Exit(Action<ModalOverlay> onExited)
        {
            onExited?.Invoke(this);
            Destroy(gameObject);
        }
    }
}
