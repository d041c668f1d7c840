/*
 * Declares a logger that records an event's beginning with key, description and data.
 */
namespace Business.Logic
{
    public interface IEventLogger
    {
        void LogEventBegin(string key, string description, string data);
    }
}
