using System;
using Obmevan.SMA.Entities.AnalyticsEvents;

namespace Obmevan.SMA.Entities.Attributes
{
    /// <summary>
    /// Names the analytics event sent when the marked member is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnalyticsEventAttribute : Attribute
    {
        public AnalyticsEventAttribute(AnalyticsEventsEnum analyticsEvent)
        {
            AnalyticsEvent = analyticsEvent;
        }

        public AnalyticsEventsEnum AnalyticsEvent { get; }
    }
}
