/*
 * Contract with one method that sends an event name.
 */
namespace Obmevan.SMA.Core.Interfaces
{
    public interface ITelemetryService
    {
        void SendToHockeyEventName(string eventName);
    }
}
