// Stands for the Zebra RFID API3 binding's event registration and status data: listeners receive
// read and status notifications for the event types switched on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.Zebra.Rfid.Api3
{
    /// <summary>
    /// Keeps the listeners and the status event types that are switched on. RaiseStatus stamps the
    /// reader's battery level on each status and hands it to a snapshot of the listeners, and
    /// RaiseRead notifies them only while tag read events are on.
    /// </summary>
    public enum STATUS_EVENT_TYPE { BatteryEvent, DisconnectionEvent, HandheldTriggerEvent, InventoryStartEvent, InventoryStopEvent, OperationEndSummaryEvent, PowerEvent }

    public enum HANDHELD_TRIGGER_EVENT_TYPE { HandheldTriggerPressed, HandheldTriggerReleased }

    public interface IRfidEventsListener
    {
        void EventReadNotify(RfidReadEvents readEvent);

        void EventStatusNotify(RfidStatusEvents rfidStatusEvents);
    }

    /// <summary>
    /// In this stub a read event carries no tag data, even with AttachTagDataWithReadEvent on,
    /// unlike the library, whose read events can hold the tag data.
    /// </summary>
    public class RfidReadEvents : Java.Lang.Object
    {
    }

    public class RfidStatusEvents : Java.Lang.Object
    {
        internal RfidStatusEvents(Events.StatusEventData data) => StatusEventData = data;

        public Events.StatusEventData StatusEventData { get; }
    }

    public class EventReadNotifyEventArgs : EventArgs
    {
        public RfidReadEvents P0 { get; set; }
    }

    public class EventStatusNotifyEventArgs : EventArgs
    {
        public RfidStatusEvents P0 { get; set; }
    }

    public class Events : Java.Lang.Object
    {
        private readonly List<IRfidEventsListener> _listeners = new List<IRfidEventsListener>();
        private readonly HashSet<STATUS_EVENT_TYPE> _enabled = new HashSet<STATUS_EVENT_TYPE>();
        private readonly RFIDReader _reader;
        private bool _tagRead;

        internal Events(RFIDReader reader) => _reader = reader;

        public bool AttachTagDataWithReadEvent { get; private set; }

        public void AddEventsListener(IRfidEventsListener listener) { lock (_listeners) _listeners.Add(listener); }

        public void SetHandheldEvent(bool enable) => Enable(STATUS_EVENT_TYPE.HandheldTriggerEvent, enable);
        public void SetTagReadEvent(bool enable) => _tagRead = enable;
        public void SetAttachTagDataWithReadEvent(bool enable) => AttachTagDataWithReadEvent = enable;
        public void SetInventoryStartEvent(bool enable) => Enable(STATUS_EVENT_TYPE.InventoryStartEvent, enable);
        public void SetInventoryStopEvent(bool enable) => Enable(STATUS_EVENT_TYPE.InventoryStopEvent, enable);
        public void SetOperationEndSummaryEvent(bool enable) => Enable(STATUS_EVENT_TYPE.OperationEndSummaryEvent, enable);
        public void SetReaderDisconnectEvent(bool enable) => Enable(STATUS_EVENT_TYPE.DisconnectionEvent, enable);

        private void Enable(STATUS_EVENT_TYPE type, bool enable)
        {
            lock (_enabled)
                if (enable) _enabled.Add(type); else _enabled.Remove(type);
        }

        internal void RaiseRead()
        {
            if (_tagRead)
                foreach (var listener in Listeners())
                    listener.EventReadNotify(new RfidReadEvents());
        }

        /// <summary>A status that was asked for reaches the listeners whether or not its event type is switched on.</summary>
        internal void RaiseStatus(StatusEventData data, bool requested = false)
        {
            data.BatteryData.Level = _reader.BatteryLevel;
            bool enabled;
            lock (_enabled)
                enabled = requested || _enabled.Contains(data.StatusEventType);
            if (enabled)
                foreach (var listener in Listeners())
                    listener.EventStatusNotify(new RfidStatusEvents(data));
        }

        private List<IRfidEventsListener> Listeners() { lock (_listeners) return _listeners.ToList(); }

        public class StatusEventData : Java.Lang.Object
        {
            internal StatusEventData(STATUS_EVENT_TYPE type) => StatusEventType = type;

            public STATUS_EVENT_TYPE StatusEventType { get; }
            public HandheldTriggerData HandheldTriggerEventData { get; } = new HandheldTriggerData();
            public OperationEndSummary OperationEndSummaryData { get; } = new OperationEndSummary();
            public Battery BatteryData { get; } = new Battery();

            public class HandheldTriggerData : Java.Lang.Object
            {
                public HANDHELD_TRIGGER_EVENT_TYPE HandheldEvent { get; internal set; }
            }

            public class OperationEndSummary : Java.Lang.Object
            {
                public int TotalRounds { get; internal set; }
                public int TotalTags { get; internal set; }
                public long TotalTimeuS { get; internal set; }
            }

            public class Battery : Java.Lang.Object
            {
                public string Cause { get; internal set; }
                public int Level { get; internal set; }
                public bool Charging { get; internal set; }
            }
        }
    }
}
