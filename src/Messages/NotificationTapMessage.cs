/*
 * Message carrying one string payload, which this class never reads or interprets.
 */
namespace StudyPlanner.Messages
{
    public class NotificationTapMessage
    {
        public string Data { get; set; }
        public NotificationTapMessage(string data) { Data = data; }
    }
}
