/*
 * Carries no data, so recipients can distinguish it only by type.
 */
namespace StudyPlanner.Messages
{
    public class RefreshMessage
    {
    }
}
