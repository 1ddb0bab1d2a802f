/*
 * Wraps one async SQLite connection holding subjects, exams, exam sessions, study blocks and study
 * plans, and provides the app's queries over them. The constructor opens the database file in the
 * app data directory and blocks until the tables exist, so methods can run right after
 * construction. Day ranges are built from Today and Tomorrow as half-open string bounds. Session
 * lists are read in two passes: SQL selects the ids in the wanted order, and SessionsWithChildren
 * loads those sessions with their related rows and restores that order. Writes and deletes go
 * through SQLite-Net Extensions with recursive relationships.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Queries;

namespace StudyPlanner.Services
{
    // The app's database: dates are stored as DateTime.ToString("s") strings, so comparing them as strings compares the dates
    public class SQLiteDataStore
    {
        public const string DatabaseFilename = "StudyPlanner.db3";

        /// <summary>
        /// The single connection used by every method, created once in the constructor.
        /// </summary>
        readonly SQLiteAsyncConnection database;

        public SQLiteDataStore()
        {
            database = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, DatabaseFilename));
            // Wait blocks until the five tables exist, so no query runs against a missing table;
            // an error during creation surfaces here wrapped in an AggregateException.
            database.CreateTablesAsync<Subject, Exam, ExamSession, StudyBlock, StudyPlan>().Wait();
        }

        /// <summary>
        /// Local midnight today in the form yyyy-MM-ddTHH:mm:ss; a session falls on today when
        /// SessionDate &gt;= Today and SessionDate &lt; Tomorrow.
        /// </summary>
        static string Today => DateTime.Today.ToString("s");

        static string Tomorrow => DateTime.Today.AddDays(1).ToString("s");

        /// <summary>
        /// Fills each item's relationships recursively, one GetChildrenAsync round per item, and
        /// returns the same list instance.
        /// </summary>
        async Task<List<T>> WithChildren<T>(List<T> items)
        {
            foreach (var item in items)
            {
                await database.GetChildrenAsync(item, recursive: true);
            }
            return items;
        }

        // The sessions the query selects, in its order, read together with their subjects and exams
        async Task<List<ExamSession>> SessionsWithChildren(string query, params object[] args)
        {
            // The ids are converted to int? to key the order dictionary and to filter the load
            // below.
            var ids = (await database.QueryScalarsAsync<int>(query, args)).Select(id => (int?)id).ToList();
            // Maps each id to its position in the query result; for example, ids [7, 3] give {7:
            // 0, 3: 1}.
            var order = ids.Select((id, index) => (id, index)).ToDictionary(x => x.id, x => x.index);
            // Loads the matching sessions with their subjects and exams; nothing in this call sets
            // their order, so the next line re-sorts them.
            var sessions = await database.GetAllWithChildrenAsync<ExamSession>(s => ids.Contains(s.Id), recursive: true);
            // Every loaded id came from ids, so each lookup succeeds; the result follows the SQL
            // ORDER BY, which keeps LIMIT/OFFSET pages in sequence.
            return sessions.OrderBy(s => order[s.Id]).ToList();
        }

        // Subjects

        public Task<List<Subject>> GetSubjectsAsync()
        {
            // All subjects with their related rows loaded recursively, in no set order.
            return database.GetAllWithChildrenAsync<Subject>(recursive: true);
        }

        // Study blocks

        public Task<List<StudyBlock>> GetStudyBlocksAsync()
        {
            // The default block comes first (IsDefault DESC puts 1 before 0), then blocks by start
            // date, with Id breaking ties.
            return database.QueryAsync<StudyBlock>("SELECT * FROM StudyBlock ORDER BY IsDefault DESC, StartDate, Id");
        }

        public async Task<StudyBlock?> GetDefaultStudyBlock()
        {
            // Returns the first block flagged as default, or null when none is; no order is
            // applied if several are flagged.
            return await database.Table<StudyBlock>().Where(b => b.IsDefault).FirstOrDefaultAsync();
        }

        public Task<List<StudyBlock>> FindStudyBlocksInRange(string date, int? excludeId = null)
        {
            // Finds non-default blocks whose StartDate to EndDate range contains the date, with
            // both ends included. Passing excludeId twice lets one query serve both cases: null
            // turns off the id filter, and any other value leaves that block out.
            return database.QueryAsync<StudyBlock>(
                "SELECT * FROM StudyBlock WHERE IsDefault = 0 AND StartDate <= ? AND EndDate >= ? AND (? IS NULL OR Id <> ?)",
                date, date, excludeId, excludeId);
        }

        // Exam sessions

        public Task<ExamSession?> GetExamSession(int id)
        {
            // Loads one session by primary key, with its relationships loaded recursively.
            return database.FindWithChildrenAsync<ExamSession>(id, recursive: true);
        }

        public async Task<ExamSession?> GetExamSession(int subjectId, string sessionDate)
        {
            // Uses an exact string match on SessionDate, so the date must be passed in the stored
            // format, time part included. Relationships are not loaded.
            return await database.Table<ExamSession>().Where(s => s.SubjectId == subjectId && s.SessionDate == sessionDate).FirstOrDefaultAsync();
        }

        public async Task<List<ExamSession>> GetExamSessions(bool fromToday)
        {
            // With fromToday, only sessions from local midnight today onward are returned. Both
            // branches sort by date, with Id breaking ties.
            if (fromToday)
            {
                return await SessionsWithChildren("SELECT Id FROM ExamSession WHERE SessionDate >= ? ORDER BY SessionDate, Id", Today);
            }
            return await SessionsWithChildren("SELECT Id FROM ExamSession ORDER BY SessionDate, Id");
        }

        public async Task<List<ExamSession>> GetOldExamSessions()
        {
            // Returns sessions dated before today, newest date first.
            return await SessionsWithChildren("SELECT Id FROM ExamSession WHERE SessionDate < ? ORDER BY SessionDate DESC, Id", Today);
        }

        public async Task<List<ExamSession>> GetTodaysExamSessions()
        {
            // Returns sessions in today's [Today, Tomorrow) window, ordered by Id only.
            return await SessionsWithChildren("SELECT Id FROM ExamSession WHERE SessionDate >= ? AND SessionDate < ? ORDER BY Id", Today, Tomorrow);
        }

        public async Task<bool> HasMissedSessionsYesterdayAndBeyond()
        {
            // Counts past sessions whose studied time falls short of the plan. StudiedTimeLength
            // is in seconds and StudyLength in minutes, so 30 planned minutes need at least 1800
            // studied.
            int missed = await database.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM ExamSession WHERE SessionDate < ? AND StudiedTimeLength < StudyLength * 60", Today);
            return missed > 0;
        }

        public Task<int> CountExamsSessionsFromToday()
        {
            return database.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM ExamSession WHERE SessionDate >= ?", Today);
        }

        public Task<int> CountExamsSessionsOnToday()
        {
            // Uses the same day window as GetTodaysExamSessions.
            return database.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM ExamSession WHERE SessionDate >= ? AND SessionDate < ?", Today, Tomorrow);
        }

        // The first page counts from the date on, up to (not including) the end date; the next pages count after the last date loaded, up to and including the end date
        public Task<int> CountExamsSessionsBetweenDate(string from, string to, bool firstLoad)
        {
            if (firstLoad)
            {
                return database.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM ExamSession WHERE SessionDate >= ? AND SessionDate < ?", from, to);
            }
            return database.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM ExamSession WHERE SessionDate > ? AND SessionDate <= ?", from, to);
        }

        public async Task<List<ExamSession>> ScrollExamSessions(int limit, int offset)
        {
            // Returns one page of upcoming sessions, limit rows after skipping offset, in the
            // order of GetExamSessions(true). Consecutive offsets give contiguous pages as long as
            // the rows do not change between calls.
            return await SessionsWithChildren("SELECT Id FROM ExamSession WHERE SessionDate >= ? ORDER BY SessionDate, Id LIMIT ? OFFSET ?", Today, limit, offset);
        }

        public async Task CleanupExamSessionsAfterGenerating(string fromDate)
        {
            // Deletes sessions dated on or after fromDate with a raw DELETE, which bypasses the
            // recursive relationship handling that Delete uses.
            await database.ExecuteAsync("DELETE FROM ExamSession WHERE SessionDate >= ?", fromDate);
        }

        // Exams

        public async Task<List<Exam>> GetExamsOnDay(string date)
        {
            // Keeps only the day of the parsed string and turns it into a [midnight, next
            // midnight) range in the stored format. DateTime.Parse uses the current culture and
            // throws on an unparsable string.
            DateTime day = DateTime.Parse(date).Date;
            var exams = await database.QueryAsync<Exam>("SELECT * FROM Exam WHERE ExamDate >= ? AND ExamDate < ? ORDER BY ExamDate, Id", day.ToString("s"), day.AddDays(1).ToString("s"));
            return await WithChildren(exams);
        }

        public async Task<Exam?> GetLastExam()
        {
            // Returns the latest exam by date string, or null when there are none; relationships
            // are not loaded.
            return await database.Table<Exam>().OrderByDescending(e => e.ExamDate).FirstOrDefaultAsync();
        }

        public async Task<Exam> GetLastExamForSubject(int subjectId)
        {
            // Returns that subject's latest exam, or null when it has none.
            return await database.Table<Exam>().Where(e => e.SubjectId == subjectId).OrderByDescending(e => e.ExamDate).FirstOrDefaultAsync();
        }

        // Progress

        const string ProgressQuery =
            "SELECT Subject.Name AS Subject, SUM(ExamSession.StudiedTimeLength) AS TimeStudied, SUM(ExamSession.StudyLength) AS TimePlanned " +
            "FROM ExamSession JOIN Subject ON Subject.Id = ExamSession.SubjectId ";

        /// <summary>
        /// Appended after an optional WHERE: one row per subject, sorted by name. The column
        /// aliases match MyProgressResult's properties, and subjects without sessions produce no
        /// row because of the inner join.
        /// </summary>
        const string ProgressGrouping = "GROUP BY Subject.Id ORDER BY Subject.Name";

        public Task<List<MyProgressResult>> GetProgress(string from, string to)
        {
            // Both bounds are inclusive string comparisons, so a to value at midnight,
            // yyyy-MM-ddT00:00:00, leaves out a session at T09:00:00 that day.
            return database.QueryAsync<MyProgressResult>(ProgressQuery + "WHERE ExamSession.SessionDate >= ? AND ExamSession.SessionDate <= ? " + ProgressGrouping, from, to);
        }

        public Task<List<MyProgressResult>> GetTotalProgress()
        {
            // Applies the same per-subject sums over every stored session, with no date filter.
            return database.QueryAsync<MyProgressResult>(ProgressQuery + ProgressGrouping);
        }

        // Any entity

        // Writes the item with its relationships (a subject with its exams); a saved subject's exams that are no longer in its list are deleted
        public async Task<T> InsertOrReplace<T>(T item)
        {
            // Only a subject that is already saved (non-null Id) can have stored exams to
            // reconcile; a new subject goes straight to the write.
            if (item is Subject subject && subject.Id != null)
            {
                // Collects the ids of exams still attached to the subject; unsaved exams with a
                // null Id are inserted by the write below.
                var kept = subject.Exams.Where(e => e.Id != null).Select(e => e.Id.Value).ToList();
                var stored = await database.Table<Exam>().Where(e => e.SubjectId == subject.Id).ToListAsync();
                // Stored exams of this subject that are missing from the kept ids are deleted with
                // their own relationships, before the subject is written.
                foreach (var removed in stored.Where(e => !kept.Contains(e.Id.Value)))
                {
                    await database.DeleteAsync(removed, recursive: true);
                }
            }
            // Inserts or replaces the item together with its related objects, recursively.
            await database.InsertOrReplaceWithChildrenAsync(item, recursive: true);
            return item;
        }

        public async Task<List<T>> InsertOrReplaceAll<T>(List<T> items)
        {
            // Writes all items with their relationships in one call and returns the same list.
            await database.InsertOrReplaceAllWithChildrenAsync(items, recursive: true);
            return items;
        }

        public async Task Update<T>(T item)
        {
            // Updates only the row's own columns; relationships are not written.
            await database.UpdateAsync(item);
        }

        // Deletes the row and, through the cascading relationships, what belongs to it (a subject's exams and sessions)
        public async Task Delete<T>(object primaryKey) where T : new()
        {
            // A missing key is ignored, so nothing is deleted and no error is raised.
            var item = await database.FindAsync<T>(primaryKey);
            if (item != null)
            {
                await database.DeleteAsync(item, recursive: true);
            }
        }

        public async Task DeleteAll<T>(IEnumerable<object> primaryKeys) where T : new()
        {
            // Keys are deleted one after another outside any transaction, so if a deletion fails
            // partway, the earlier ones stay done.
            foreach (var primaryKey in primaryKeys)
            {
                await Delete<T>(primaryKey);
            }
        }
    }
}
