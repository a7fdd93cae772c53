// Small working replacement for DSoft.Messaging, which NuGet doesn't serve: Post calls every
// handler registered for that event id, synchronously, with Data = the posted values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DSoft.Messaging
{
    public class MessageBusEvent
    {
        public string EventId { get; set; }
        public object Sender { get; set; }
        public object[] Data { get; set; }
    }

    public class MessageBusEventHandler
    {
        public MessageBusEventHandler(string eventId, Action<object, MessageBusEvent> eventAction)
        {
            EventId = eventId;
            EventAction = eventAction;
        }

        public string EventId { get; set; }
        public Action<object, MessageBusEvent> EventAction { get; set; }
    }

    public class MessageBus
    {
        readonly List<MessageBusEventHandler> _handlers = new List<MessageBusEventHandler>();

        public void Register(MessageBusEventHandler handler)
        {
            lock (_handlers)
                if (!_handlers.Contains(handler))
                    _handlers.Add(handler);
        }

        public void DeRegister(MessageBusEventHandler handler)
        {
            lock (_handlers)
                _handlers.Remove(handler);
        }

        public void Post(string eventId, object sender, params object[] data)
        {
            MessageBusEventHandler[] handlers;
            lock (_handlers)
                handlers = _handlers.Where(h => h.EventId == eventId).ToArray();
            foreach (var handler in handlers)
                handler.EventAction?.Invoke(sender, new MessageBusEvent { EventId = eventId, Sender = sender, Data = data });
        }
    }
}
