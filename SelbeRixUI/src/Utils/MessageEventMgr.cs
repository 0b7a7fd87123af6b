/*
 * Name-based messaging: observers register with the shared MessageEventMgr, and SendMessageEvent
 * wraps a name in a MessageEvent and hands it to each registered observer whose
 * ListNotificationInterests contains that name. The observer list is the only shared state, and
 * delivery walks a copy of it.
 */
using System.Collections.Generic;

namespace SelbeRix.Utils
{
    /// <summary>
    /// Something that gets the messages whose names it lists.
    /// </summary>
    public interface IMessageObserver
    {
        IList<string> ListNotificationInterests();

        void handleNotification(MessageEvent notification);
    }

    public class MessageEvent
    {
        public MessageEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// Sends a message by name to every registered observer that lists that name.
    /// </summary>
    public class MessageEventMgr
    {
        private static MessageEventMgr _instance;

        private readonly List<IMessageObserver> observers = new List<IMessageObserver>();

        public static MessageEventMgr Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new MessageEventMgr();
                return _instance;
            }
        }

        public void RegisterObserver(IMessageObserver observer)
        {
            // The Contains check keeps one entry per observer, so registering twice does not
            // deliver each message twice.
            if (!observers.Contains(observer))
                observers.Add(observer);
        }

        public void RemoveObserver(IMessageObserver observer)
        {
            observers.Remove(observer);
        }

        public void SendMessageEvent(string name)
        {
            MessageEvent notification = new MessageEvent(name);
            // ToArray copies the list first, so a handler that calls RemoveObserver or
            // RegisterObserver does not alter the loop in progress; an observer added during a
            // send first hears the next send.
            foreach (IMessageObserver observer in observers.ToArray())
            {
                // Interests are asked for again on every send, and the one notification object is
                // handed to every matching observer.
                if (observer.ListNotificationInterests().Contains(name))
                    observer.handleNotification(notification);
            }
        }
    }
}
