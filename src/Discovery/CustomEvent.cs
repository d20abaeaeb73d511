/*
 * Defines the two finish events and a registry that keeps each (event type, handler) pair at most
 * once and calls the matching handlers when an event is triggered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SI.ControllerMode.Enum;

namespace SI.ControllerMode.Enum
{
    /// <summary>
    /// 事件类型
    /// </summary>
    public enum CustomEventEnum
    {
        SystemScanFinshed,
        ScanMarsFinshed
    }
}

namespace SI.ControllerMode.Event
{
    /// <summary>
    /// 自定义事件
    /// </summary>
    public class CustomEvent
    {
        public CustomEventEnum EventType { get; set; }
    }

    public delegate void CustomEventHandler(CustomEvent e);

    /// <summary>
    /// 事件中心
    /// </summary>
    public class CustomEventCenter
    {
        /// <summary>
        /// Tuple equality compares both items, and delegates compare by target and method, so one
        /// handler can be registered for each event type, but only once per type.
        /// </summary>
        private readonly HashSet<Tuple<CustomEventEnum, CustomEventHandler>> _listeners = new HashSet<Tuple<CustomEventEnum, CustomEventHandler>>();

        public bool AddEventListener(CustomEventEnum eventType, CustomEventHandler handler)
        {
            lock (this._listeners)
            {
                // A null handler gives false without touching the set, and HashSet.Add gives false
                // for a pair already present.
                return handler != null && this._listeners.Add(Tuple.Create(eventType, handler));
            }
        }

        public bool RemoveEventListener(CustomEventEnum eventType, CustomEventHandler handler)
        {
            lock (this._listeners)
            {
                return this._listeners.Remove(Tuple.Create(eventType, handler));
            }
        }

        public void TriggerEvent(CustomEvent e)
        {
            CustomEventHandler[] handlers;
            lock (this._listeners)
            {
                // Handlers are copied under the lock and called after it is released, so a handler
                // can add or remove listeners mid-trigger; they run on the caller's thread in no
                // guaranteed order.
                handlers = this._listeners.Where(listener => listener.Item1 == e.EventType).Select(listener => listener.Item2).ToArray();
            }
            foreach (CustomEventHandler handler in handlers)
            {
                handler(e);
            }
        }
    }
}
