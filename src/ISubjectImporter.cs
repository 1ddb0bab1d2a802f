/*
 * Contract for a test call, a readiness check and a subject import from one source.
 */
namespace StudyPlanner
{
    public interface ISubjectImporter
    {
        string Test();
        bool IsMyExamsInstalledAndReady();
        void ImportFromMyExams();

    }
}
