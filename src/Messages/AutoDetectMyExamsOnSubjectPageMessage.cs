/*
 * Empty message; a messenger recipient can recognize it only by type.
 */
namespace StudyPlanner.Messages
{
    public class AutoDetectMyExamsOnSubjectPageMessage 
    {
    }
}
