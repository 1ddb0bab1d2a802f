/*
 * Empty message class whose meaning lies entirely in its type.
 */
namespace StudyPlanner.Messages
{
    public class HomePageAvailabilityClickMessage
    {
    }
}
