using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.Services
{
    // What importing subjects from the MyExams app does on every platform; the platform importer asks MyExams for its subjects
    public abstract class BaseSubjectImporter
    {
        const string MY_EXAMS_PACKAGE = "com.selvofen.elnorio.myexams";

        // The action of the MyExams activity that returns its subjects
        public const string EXPORT_ACTIVITY_INTENT = MY_EXAMS_PACKAGE + ".EXPORT_SUBJECTS";

        // The extra of the returned intent that holds the subjects as a JSON array
        public const string BASE_ARRAY_KEY = MY_EXAMS_PACKAGE + ".SUBJECTS";

        public virtual void ImportFromMyExams()
        {
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.IMPORT_FROM_MY_EXAMS_STARTED);
            MessagingCenter.Send<BaseSubjectImporter>(this, Events.IMPORT_STARTED);
        }

        // Saves the subjects with exams that MyExams returned: a subject already in the plan (same name) gets the exams it does not have yet.
        // The result tells whether there was any exam to import.
        public async Task<bool> ImportAndSaveToPlan(List<Models.Import.Subject> subjects)
        {
            // With no subject that has exams, nothing is saved, the result is false and
            // IMPORT_COMPLETED is still sent.
            bool result = subjects.Any(s => s.exams != null && s.exams.Count > 0);

            if (result)
            {
                var dataStore = ServiceHelper.GetService<SQLiteDataStore>();
                var existing = await dataStore.GetSubjectsAsync();

                foreach (var imported in subjects.Where(s => s.exams != null && s.exams.Count > 0))
                {
                    // Matched by exact name. A newly created subject joins existing, so later
                    // imported subjects with the same name merge into it.
                    Subject subject = existing.FirstOrDefault(s => s.Name == imported.subjectName);
                    if (subject == null)
                    {
                        subject = new Subject { Name = imported.subjectName, Exams = new ObservableCollection<Exam>() };
                        existing.Add(subject);
                    }

                    foreach (var importedExam in imported.exams)
                    {
                        // Normalised to the "s" form so it compares equal to exams imported
                        // before. This makes re-importing the same exam add nothing.
                        // DateTime.Parse throws on a date it cannot read.
                        string examDate = DateTime.Parse(importedExam.date).ToString("s");
                        if (!subject.Exams.Any(e => e.Name == importedExam.examName && e.ExamDate == examDate))
                        {
                            subject.Exams.Add(new Exam { Name = importedExam.examName, ExamDate = examDate });
                        }
                    }

                    // Each subject is saved as soon as its exams are merged, before the next one
                    // is handled.
                    await dataStore.InsertOrReplace(subject);
                }
            }

            MessagingCenter.Send<BaseSubjectImporter, bool>(this, Events.IMPORT_COMPLETED, result);
            return result;
        }
    }
}
