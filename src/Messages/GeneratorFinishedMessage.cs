/*
 * Carries no data, so its type alone is what recipients receive.
 */
namespace StudyPlanner.Messages
{
    public class GeneratorFinishedMessage
    {
    }
}
