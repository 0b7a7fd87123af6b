using System;
using UnityEngine.UI;

namespace SelbeRix.UI
{
    /// <summary>
    /// Shows one message; closing it tells ViewManager, which shows the next queued one.
    /// </summary>
    public class MessageView : UIViewBase
    {
        public Text titleText;

        public Text messageText;

        private Action<string> _onClosed;

        public void Show(string msg, string title, object args, Action<string> onClosed)
        {
            if (messageText != null)
                messageText.text = msg;
            if (titleText != null)
                titleText.text = title ?? "";
            _onClosed = onClosed;
        }

        public void Close()
        {
            Action<string> onClosed = _onClosed;
            _onClosed = null;
            onClosed?.Invoke(viewName);
        }
    }
}
