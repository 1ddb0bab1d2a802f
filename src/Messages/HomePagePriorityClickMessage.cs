/*
 * Carries no fields; recipients can tell it apart only by type.
 */
namespace StudyPlanner.Messages
{
    public class HomePagePriorityClickMessage
    {
    }

}
