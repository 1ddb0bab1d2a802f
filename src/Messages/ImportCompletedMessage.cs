/*
 * Message carrying one success flag, set when constructed and still settable later.
 */
namespace StudyPlanner.Messages
{
    public class ImportCompletedMessage
    {
        public bool Success { get; set; }
        public ImportCompletedMessage(bool success) { Success = success; }
    }
}
