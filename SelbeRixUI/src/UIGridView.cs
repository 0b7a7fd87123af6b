/*
 * Binds grid item data to views. A GridItem raises propertyChanged with the key, new value and old
 * value on each property set. A UIGridItemViewBase given an item through CommitData subscribes to
 * it, drops any previous item, and reacts to the "interactable" and "selected" keys.
 */
using System;
using UnityEngine;

namespace SelbeRix.UI
{
    public class UIGridView
    {
        /// <summary>
        /// One item's data; each change is told to its view by key.
        /// </summary>
        public class GridItem
        {
            private string _caption;
            private Sprite _icon;
            private bool _interactable = true;
            private bool _selected;

            internal event Action<string, object, object> propertyChanged;

            public string caption
            {
                get { return _caption; }
                // Each setter goes through Change, which uses the property's name as the event key
                // that views test against.
                set { Change("caption", ref _caption, value); }
            }

            public Sprite icon
            {
                get { return _icon; }
                set { Change("icon", ref _icon, value); }
            }

            public bool interactable
            {
                get { return _interactable; }
                set { Change("interactable", ref _interactable, value); }
            }

            public bool selected
            {
                get { return _selected; }
                set { Change("selected", ref _selected, value); }
            }

            void Change<T>(string key, ref T field, T value)
            {
                T oldValue = field;
                // The field is set before the event is raised, so handlers reading the property
                // see the new value. Every set raises the event, even when the value does not
                // change.
                field = value;
                propertyChanged?.Invoke(key, value, oldValue);
            }
        }

        /// <summary>
        /// A view of one GridItem: follows its changes, applies "interactable" and sends
        /// OnItemSelect / OnItemDeselect on "selected".
        /// </summary>
        public class UIGridItemViewBase : MonoBehaviour
        {
            protected GridItem data;

            private bool _interactable = true;

            public bool interactable
            {
                get { return _interactable; }
                set
                {
                    _interactable = value;
                    // Adds a CanvasGroup when the object has none, so the flag takes effect on the
                    // view's whole hierarchy.
                    gameObject.GetAddComponent<CanvasGroup>().interactable = value;
                }
            }

            protected virtual void Awake()
            {
            }

            public void CommitData(GridItem item)
            {
                OnCommitData(item);
            }

            protected virtual void OnCommitData(GridItem item)
            {
                // Unsubscribes from the old item first, so a view follows only one item at a time;
                // passing null leaves the view detached.
                if (data != null)
                    data.propertyChanged -= OnDataPropertyChanged;
                data = item;
                if (data != null)
                    data.propertyChanged += OnDataPropertyChanged;
            }

            protected virtual void OnDataPropertyChanged(string key, object newValue, object oldValue)
            {
                // Other keys, such as "caption" and "icon", are ignored here.
                if (key == "interactable")
                    interactable = (bool)newValue;
                else if (key == "selected")
                    SendMessage((bool)newValue ? "OnItemSelect" : "OnItemDeselect", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
