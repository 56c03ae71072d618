// Stand-in for Prism's events: PubSubEvent and PubSubEvent<T>, with the Subscribe, Unsubscribe and
// Publish forms the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread
    }

    /// <summary>
    /// This token only identifies its subscription for Unsubscribe, unlike Prism's, which is
    /// IDisposable and unsubscribes when disposed.
    /// </summary>
    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            var subscription = new Subscription(action, threadOption, keepSubscriberReferenceAlive);
            lock (_subscriptions)
                _subscriptions.Add(subscription);
            return subscription.Token;
        }

        /// <summary>
        /// Runs every live subscriber over a copy of the list, so a handler may subscribe or
        /// unsubscribe while the event is published; subscribers whose target was collected are dropped.
        /// </summary>
        protected void InternalPublish(params object[] arguments)
        {
            List<Subscription> copy;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                copy = _subscriptions.ToList();
            }
            foreach (var subscription in copy)
            {
                Delegate action = subscription.GetAction();
                if (action == null)
                    continue;
                switch (subscription.ThreadOption)
                {
                    // Without a synchronization context, a UIThread subscriber runs on the
                    // publishing thread here, whereas Prism throws InvalidOperationException at
                    // Subscribe; on the UI thread it runs at once here, whereas Prism always posts
                    // it to the context.
                    case ThreadOption.UIThread when SynchronizationContext != null && SynchronizationContext.Current != SynchronizationContext:
                        SynchronizationContext.Post(_ => Invoke(action, arguments), null);
                        break;
                    default:
                        Invoke(action, arguments);
                        break;
                }
            }
        }

        private static void Invoke(Delegate action, object[] arguments)
        {
            try
            {
                action.DynamicInvoke(arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Token == token);
        }

        /// <summary>
        /// Without keepAlive the subscriber's target is held weakly, as Prism does, so a subscriber
        /// that nothing else holds stops receiving the event.
        /// </summary>
        private sealed class Subscription
        {
            private readonly Delegate _strong;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public Subscription(Delegate action, ThreadOption threadOption, bool keepAlive)
            {
                ThreadOption = threadOption;
                if (keepAlive || action.Target == null)
                {
                    _strong = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                    _delegateType = action.GetType();
                }
            }

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public ThreadOption ThreadOption { get; }

            public bool IsAlive => _strong != null || _target.IsAlive;

            public Delegate GetAction()
            {
                if (_strong != null)
                    return _strong;
                object target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action)
            => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive)
            => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption)
            => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            => InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);

        public void Publish() => InternalPublish();
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
            => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
            => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
            => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            => InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive);

        public void Publish(TPayload payload) => InternalPublish(payload);
    }
}
