/*
 * Persisted record holding two optional fingerprint strings under an auto-incremented id.
 */
using SQLite;

namespace StudyPlanner.Models.Entities
{
    public class StudyPlan
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        public string? studyBlocksFingerprint { get; set; }

        public string? subjectsFingerprint { get; set; }
    }
}
