/*
 * Plain data holders for UI popups: one carries a message text with an optional title and argument
 * object, the other groups per-popup state such as its key, view, overlay, open and close effect
 * tags and sorting order.
 */
using UnityEngine;

namespace SelbeRix.UI {
    /// <summary>
    /// Holder class for message arguments
    /// </summary>
    internal class MessageData {
        internal string msg;
        internal string title;
        internal object args;

        internal MessageData(string msg, string title = null, object args = null) {
            this.msg = msg;
            this.title = title;
            this.args = args;
        }
    }

    /// <summary>
    /// isModal starts true, but the constructor always overwrites it with the value passed in.
    /// </summary>
    internal class PopupViewGroup {
        internal bool isModal = true;
        internal string key;
        internal bool isClosing;
        internal bool isOpening;
        internal ModalOverlay overlay;
        internal UIViewBase view;
        internal string openEffectTag;
        internal string closeEffectTag;
        internal int sortingOrder;

        internal PopupViewGroup(string key, bool isModal, UIViewBase view) {
            this.key = key;
            this.isModal = isModal;
            this.view = view;
        }
    }
}
