/*
 * Contract for sending analytics events in three ways: the event alone, with tracked time, or with
 * a string-keyed dictionary of properties.
 */
using System.Collections.Generic;
using Obmevan.SMA.Entities.AnalyticsEvents;

namespace Obmevan.SMA.Core.Interfaces.AnalyticsEvents
{
    public interface IEventsSender
    {
        void SendEvent(AnalyticsEventsEnum events);
        void SendEventWithTrackTime(AnalyticsEventsEnum events);
        void SendEvent(AnalyticsEventsEnum events, Dictionary<string, string> properties);
    }
}
