/*
 * Data-free message; registering for this type is the only way to receive it.
 */
namespace StudyPlanner.Messages
{
    public class GeneratorStartedMessage
    {
    }
}
