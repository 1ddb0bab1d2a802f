// Stands in for Microsoft.Maui.Controls' MessagingCenter, DependencyService and Device (all real here).
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui.Controls
{
    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public Action<object, object> Callback;
        }

        static readonly Dictionary<(string Message, Type Sender, Type Args), List<Subscription>> subscriptions = new Dictionary<(string, Type, Type), List<Subscription>>();

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            InnerSend(message, typeof(TSender), null, sender, null);
        }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            InnerSend(message, typeof(TSender), typeof(TArgs), sender, args);
        }

        /// <summary>
        /// subscriber is not stored. Nothing ties the callback to it, so a dropped subscriber keeps
        /// receiving, unlike MAUI, which holds the subscriber weakly.
        /// </summary>
        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        {
            InnerSubscribe(message, typeof(TSender), null, (sender, args) =>
            {
                if (source == null || sender == source)
                {
                    callback((TSender)sender);
                }
            });
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        {
            InnerSubscribe(message, typeof(TSender), typeof(TArgs), (sender, args) =>
            {
                if (source == null || sender == source)
                {
                    callback((TSender)sender, (TArgs)args);
                }
            });
        }

        // Stand-in hook for tests: forget every subscription.
        public static void ClearSubscribers()
        {
            subscriptions.Clear();
        }

        static void InnerSubscribe(string message, Type senderType, Type argsType, Action<object, object> callback)
        {
            var key = (message, senderType, argsType);
            if (!subscriptions.TryGetValue(key, out var list))
            {
                list = new List<Subscription>();
                subscriptions[key] = list;
            }
            list.Add(new Subscription { Callback = callback });
        }

        static void InnerSend(string message, Type senderType, Type argsType, object sender, object args)
        {
            if (!subscriptions.TryGetValue((message, senderType, argsType), out var list))
            {
                return;
            }
            // A callback may subscribe or unsubscribe; call the ones subscribed when the message was sent.
            foreach (var subscription in list.ToList())
            {
                if (list.Contains(subscription))
                {
                    subscription.Callback(sender, args);
                }
            }
        }
    }

    public static class DependencyService
    {
        static readonly HashSet<Type> registered = new HashSet<Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<T>() where T : class
        {
            registered.Add(typeof(T));
        }

        // The one global instance of a registered type, created on first use; null when nothing is registered for it.
        public static T Get<T>() where T : class
        {
            // Only the exact registered type is found. After Register<Foo>(), Get<IFoo>() gives
            // null here, whereas MAUI's DependencyService returns a registered type that
            // implements the requested interface.
            if (!registered.Contains(typeof(T)))
            {
                return null;
            }
            if (!instances.TryGetValue(typeof(T), out var instance))
            {
                instance = Activator.CreateInstance<T>();
                instances[typeof(T)] = instance;
            }
            return (T)instance;
        }
    }

    public static class Device
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => MainThread.InvokeOnMainThreadAsync(funcTask);
    }
}
