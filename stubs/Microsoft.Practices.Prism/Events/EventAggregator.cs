// Stand-in for Prism 4's event aggregator (Prism 4 is not served): one shared event object per
// event type; UIThread subscribers are called through the SynchronizationContext that was current
// when the aggregator was made (the UI thread's, in the program).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public abstract class EventBase
    {
        internal SynchronizationContext UIContext { get; set; }
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext uiContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType { UIContext = uiContext };
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public class SubscriptionToken
    {
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private class Subscription
        {
            public SubscriptionToken Token;
            public Action<TPayload> Action;
            public ThreadOption Option;
            public Predicate<TPayload> Filter;
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            var subscription = new Subscription { Token = new SubscriptionToken(), Action = action, Option = threadOption, Filter = filter };
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Action == subscriber);
            }
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        public virtual void Publish(TPayload payload)
        {
            Subscription[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }
            foreach (var s in current)
            {
                if (s.Filter != null && !s.Filter(payload))
                    continue;
                var action = s.Action;
                switch (s.Option)
                {
                    case ThreadOption.UIThread:
                        if (UIContext != null && SynchronizationContext.Current != UIContext)
                            UIContext.Post(o => action(payload), null);
                        else
                            action(payload);
                        break;
                    case ThreadOption.BackgroundThread:
                        ThreadPool.QueueUserWorkItem(o => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }
}
