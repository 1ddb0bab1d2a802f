/*
 * Empty message; a messenger routes it to recipients by type alone.
 */
namespace StudyPlanner.Messages
{
    public class HomePageSubjectsClickMessage
    {
    }  
    

}
