/*
 * Empty message class; its type is the only information it carries.
 */
namespace StudyPlanner.Messages
{
    public class OpenMyExamsStoreMessage
    {
    }
}
