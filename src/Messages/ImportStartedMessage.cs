/*
 * Data-free message, recognized by recipients purely through its type.
 */
namespace StudyPlanner.Messages
{
    public class ImportStartedMessage
    {
    }
}
