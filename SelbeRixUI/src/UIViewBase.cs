using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace SelbeRix.UI
{
    /// <summary>
    /// Base of every view and of ViewManager: its name and template, its alpha, whether it takes
    /// input, and the load, unload, enter and exit hooks that views override.
    /// </summary>
    public class UIViewBase : MonoBehaviour
    {
        /// <summary>
        /// When set, the view takes input even while a parent view is disabled.
        /// </summary>
        public bool ignoreParentInteractable;

        /// <summary>
        /// Invoked at the end of the frame in which OnLoad ran.
        /// </summary>
        public UnityEvent<UIViewBase> onLoadEndOfFrame = new UnityEvent<UIViewBase>();

        private bool _disabled;
        private string _viewName;
        private string _templateName;
        private ViewManager _viewManager;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public float alpha
        {
            get { return gameObject.GetAddComponent<CanvasGroup>().alpha; }
            set { gameObject.GetAddComponent<CanvasGroup>().alpha = value; }
        }

        public string viewName
        {
            get { return _viewName; }
        }

        public string templateName
        {
            get { return _templateName; }
        }

        public ViewManager viewManager
        {
            get { return _viewManager; }
        }

        public void SetViewName(string name)
        {
            _viewName = name;
        }

        public void SetTemplateName(string name)
        {
            _templateName = name;
        }

        public void SetViewManager(ViewManager viewManager)
        {
            _viewManager = viewManager;
        }

        public void SetEnable()
        {
            _disabled = false;
        }

        public void SetDisable()
        {
            _disabled = true;
        }

        /// <summary>
        /// False while this view, or unless ignoreParentInteractable a view above it, is disabled.
        /// </summary>
        public bool IsInteractable()
        {
            if (_disabled)
                return false;
            if (ignoreParentInteractable)
                return true;

            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIViewBase parentView = t.GetComponent<UIViewBase>();
                if (parentView != null)
                    return parentView.IsInteractable();
            }

            return true;
        }

        public virtual void OnLoad(object args)
        {
            StartCoroutine(InvokeLoadEndOfFrame());
        }

        IEnumerator InvokeLoadEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            onLoadEndOfFrame.Invoke(this);
        }

        public virtual void OnUnload()
        {
        }

        public virtual void OnEnterBegin()
        {
        }

        public virtual void OnEnterEnd()
        {
        }

        public virtual void OnExitBegin()
        {
        }

        public virtual void OnExitEnd()
        {
        }
    }
}
