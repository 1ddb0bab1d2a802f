/*
 * Builds and stores a study plan of ExamSession rows from today up to the last exam's date.
 * RegeneratePlan lays out empty plan slots day by day from the matching or default study block and
 * adds exam-day sessions. It then splits each week's slots among subjects by priority plus a fixed
 * weight, merges slots sharing a day and subject, replaces the stored sessions and schedules
 * morning reminders. GetCurrentPlanHash fingerprints the subject and study-block inputs, and the
 * fingerprint is saved in Preferences after each generation.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Plugin.LocalNotification;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using StudyPlanner.Utils;
using System.Globalization;

namespace StudyPlanner.Utils;

public class PlanGenerater
{
    public PlanGenerater()
    {
    }
    
    /// <summary>
    /// True only when the list is non-null and holds at least one exam.
    /// </summary>
    public static bool IsExamDay(List<Exam> exams)
    {
        if (exams == null || exams.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Per subject it takes the id, the preferred session length plus the summed hash codes of its
    /// exam dates, and the priority; per study block it takes the id, the length in seconds and
    /// StudyPerWeek. The list is serialised to JSON and hashed with SHA-256, and the first four
    /// bytes of the digest become the result.
    /// </summary>
    public async Task<int> GetCurrentPlanHash()
    {
        var DataStore = ServiceHelper.GetService<SQLiteDataStore>();
        List<Subject> subjects = await DataStore.GetSubjectsAsync();
        List<HashObject> values = new();
        foreach (Subject s in subjects)
        {
            int examDatesHash = 0;
            if (s.Exams != null && s.Exams.Count > 0)
            {
                foreach (Exam exam in s.Exams)
                {
                    examDatesHash += exam.ExamDateTime.GetHashCode();
                }
            }
            values.Add(new HashObject { id = s.Id.Value, range = s.PreferredSessionLength + examDatesHash, num = s.Priority });
        }
        List<StudyBlock> studyBlocks = await DataStore.GetStudyBlocksAsync();
        foreach (StudyBlock studyBlock in studyBlocks)
        {
            values.Add(new HashObject { id = studyBlock.Id.Value , range = (studyBlock.EndDateTime - studyBlock.StartDateTime).TotalSeconds , num = studyBlock.StudyPerWeek });
        }
        // string.GetHashCode differs from one run of the app to the next: the stored hash must not
        return BitConverter.ToInt32(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(values))));
    }

    public async Task<List<ExamSession>> RegeneratePlan()
    {
        List<ExamSession> resultSessions = new List<ExamSession>();
        var startDate = DateTime.Today;
        
        var DataStore = ServiceHelper.GetService<SQLiteDataStore>();

        var defaultBlock = await DataStore.GetDefaultStudyBlock();

        var firstPrioritisedSubject = (await DataStore.GetSubjectsAsync()).Where(s => s.Priority > 0).FirstOrDefault();

        // Without a default block or any subject of priority above zero there is nothing to plan:
        // sessions from today on are cleared and an empty list is returned, before any started
        // event is sent.
        if (defaultBlock == null || firstPrioritisedSubject == null)
        {
            await DataStore.CleanupExamSessionsAfterGenerating(startDate.ToString("s"));
            return resultSessions;
        }

        MessagingCenter.Send(this, Events.GENERATOR_STARTED);


        List<Subject> subjects = await DataStore.GetSubjectsAsync();
        // Highest priority first, so these subjects claim the earliest free slots of each week.
        subjects = subjects.OrderByDescending(x => x.Priority).ToList();
        Exam? lastExam = await DataStore.GetLastExam();
        // With no exam, the loop below runs for today only.
        DateTime endDate = DateTime.Today;
        if (lastExam != null)
        {
            endDate = lastExam.ExamDateTime;
        }



        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            return LocalNotificationCenter.Current.CancelAll();
        });

        var dt = startDate;

        // Loop for every day between Today own and last exam passed 

        while (dt <= endDate)
        {
            /**
             * Loop logic
             * 
             * 1. Check StudyBlocks
             * 2. Check Exams
             */

            List<StudyBlock> blocks = await DataStore.FindStudyBlocksInRange(dt.ToString("s"));

            // The finished event goes out before the throw so listeners leave the running state.
            if (blocks.Count > 1)
            {
                // Throw error
                MessagingCenter.Send(this, Events.GENERATOR_FINISHED);
                throw new Exception("Error: Overlapping StudyBlocks found.");
            }

            StudyBlock matchedBlock = blocks.FirstOrDefault();

            if (matchedBlock == null)
            {
                matchedBlock = defaultBlock;
            }

            int studyLength = 0;

            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    studyLength = matchedBlock.MondayStudyLength; break;
                case DayOfWeek.Tuesday:
                    studyLength = matchedBlock.TuesdayStudyLength; break;
                case DayOfWeek.Wednesday:
                    studyLength = matchedBlock.WednesdayStudyLength; break;
                case DayOfWeek.Thursday:
                    studyLength = matchedBlock.ThursdayStudyLength; break;
                case DayOfWeek.Friday:
                    studyLength = matchedBlock.FridayStudyLength; break;
                case DayOfWeek.Saturday:
                    studyLength = matchedBlock.SaturdayStudyLength; break;
                case DayOfWeek.Sunday:
                    studyLength = matchedBlock.SundayStudyLength; break;
            }

            List<Exam> exams = await DataStore.GetExamsOnDay(dt.ToString("s"));
            bool isExamDay = IsExamDay(exams);

            // A day with study time becomes plan slots with no subject yet. A day without study
            // time but with exams gets one session per exam, marked IsUsedToCreatePlan false so
            // the weekly split skips it. A day with both gets only the plan slots.
            if (studyLength > 0)
            {
                // Integer division drops leftover minutes: with a 25-minute session length, 110
                // minutes gives 4 slots.
                var iterations = studyLength / Constants.SessionLengthMins;

                for (var i = 0; i < iterations; i++)
                {
                    ExamSession examSession = new ExamSession
                    {
                        SessionDate = dt.ToString("s"),
                        StudyLength = Constants.SessionLengthMins,
                        StudyBlock = matchedBlock,
                        IsUsedToCreatePlan = true,
                    };
                    resultSessions.Add(examSession);
                }
            }
            else
            {
                if (isExamDay)
                {
                    foreach (var e in exams)
                    {
                        ExamSession examSession = new ExamSession
                        {
                            SessionDate = dt.ToString("s"),
                            StudyLength = Constants.SessionLengthMins,
                            StudyBlock = matchedBlock,
                            IsUsedToCreatePlan = false,
                            Subject = e.Subject,
                        };
                        resultSessions.Add(examSession);
                    }
                }
            }
            dt = dt.AddDays(1);
        }

        // Week number of a stored date string, with weeks starting on Monday and the first full
        // week counted as week one.
        Func<string, int> weekProjector = d => CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(DateTime.Parse(d),CalendarWeekRule.FirstFullWeek,DayOfWeek.Monday);

        // Keeps only plan slots, groups them by week number, then regroups each week by date, so
        // each element is a week holding one group per day in the order the days were added.
        var weeks = resultSessions.Where(item=> item.IsUsedToCreatePlan == true).
            GroupBy(item => weekProjector(item.SessionDate)).
            SelectMany(week => week.GroupBy(day => day.SessionDate), (week, item2) => new { week, item2 }).
            GroupBy(a => a.week.Key, a => a.item2).ToList();



        // Added to every priority so that a priority-0 subject still gets a share: priorities 3
        // and 1 weigh 13 and 11.
        float weight = 10;

        foreach (var week in weeks)
        {
            // The date of the last slot in the week decides which subjects count toward totalP:
            // only those whose last exam falls on or after it.
            var lastSessionOfWeek = week.LastOrDefault()?.LastOrDefault();

            var studyLength = 0;

            int slots_taken = 0;

            double totalP = 0;

            foreach (var subject in subjects)
            {
                var lastSubjectExam = await DataStore.GetLastExamForSubject(subject.Id.Value);
                if (DateTime.Parse(lastSessionOfWeek.SessionDate).Date <= lastSubjectExam.ExamDateTime.Date)
                {
                    totalP += subject.Priority + weight;
                }
            }
            


            // Counts slots, not minutes.
            foreach (var day in week)
            {
                studyLength += day.Count();
            }


            foreach (var subject in subjects)
            {
                // Check if this subject is valud for this week. It should not past its last exam date
                // This is done in the for loop above
                var lastSubjectExam = await DataStore.GetLastExamForSubject(subject.Id.Value);
                int subject_slots_taken = 0;
                // Study % of subject in this week
                var subject_study_time = (subject.Priority + weight) * ((float)studyLength / (totalP));

                int takesUp = (int)Math.Round(subject_study_time, MidpointRounding.AwayFromZero);

                // Preferred length in slots, capped at the weekly share; it becomes a per-day
                // limit when the check below applies.
                int preferred = subject.PreferredSessionLength / Constants.SessionLengthMins;

                preferred = System.Math.Min(preferred, takesUp);

                // Fill day wise from beginning until all study time percentage for this subject is filled
                foreach (var day in week)
                {
                    // Reset for each day, so the per-day limit starts afresh; size is the day's
                    // total study minutes.
                    int preferredAllocated = 0;
                    int size = day.Count() * Constants.SessionLengthMins;
                    // Loop for all eligile day sessions;
                    for (int i = 0; i < day.Count(); i++)
                    {
                        


                        var slot = day.ElementAt(i);

                        if (slot.Subject == null && slot.IsUsedToCreatePlan == true)
                        {
                            // Once the weekly share is filled, this ends the current day, and each
                            // later day stops here at its first free slot.
                            if (subject_slots_taken == takesUp)
                            {
                                break;
                            }
                            // Applies only when the preferred length is set and shorter than the
                            // day's study time.
                            if (Constants.usePreferredSessionLength && subject.PreferredSessionLength != 0 && subject.PreferredSessionLength < size)
                            {
                                if (preferredAllocated == preferred)
                                {
                                    break;
                                }
                                preferredAllocated++;
                            }
                            // Should not study past last exam date, stop if slot day is later than last exam date
                            if (DateTime.Parse(slot.SessionDate).Date > lastSubjectExam.ExamDateTime.Date)
                            {
                                break;
                            }

                            // Load studied time for the subject
                            ExamSession? oldSession = await DataStore.GetExamSession(subject.Id.Value, slot.SessionDate);
                        
                            var studiedLength = 0;
                            if (oldSession != null)
                            {
                                studiedLength = oldSession.StudiedTimeLength;
                                // Remove it from DB, it will be added again
                                await DataStore.Delete<ExamSession>(oldSession.Id);
                            }

                            slot.Subject = subject;
                            slot.StudiedTimeLength = studiedLength;
                            slot.StudyLength = Constants.SessionLengthMins;
                            subject_slots_taken++;
                        }
                    }
                }

                // Loop and take all eligibleslots for this week

                // check if suject % exhausted to study in this day
                // If yes break the for loop and return, We can start filling next day.

                slots_taken += subject_slots_taken;

            }
        }

        // The first slot for each date and subject name is kept, and its StudyLength grows by one
        // session length for each further slot, so three slots become one session three lengths
        // long. Slots still without a subject are dropped.
        Dictionary<string, ExamSession> sessionsByDayAndSubject = new Dictionary<string, ExamSession>();

        foreach (var session in resultSessions)
        {
            if (session.Subject != null)
            {
                if (sessionsByDayAndSubject.ContainsKey(session.SessionDate + session.Subject.Name))
                {
                    sessionsByDayAndSubject[session.SessionDate + session.Subject.Name].StudyLength += Constants.SessionLengthMins;
                }
                else
                {
                    sessionsByDayAndSubject.Add(session.SessionDate + session.Subject.Name, session);
                }
            }
        }

        resultSessions = sessionsByDayAndSubject.Values.ToList();

        // Saved now so the stored fingerprint matches the inputs this plan came from.
        var planHash = await GetCurrentPlanHash();

        Preferences.Set(Constants.PLAN_HASH, planHash);

        await DataStore.CleanupExamSessionsAfterGenerating(startDate.ToString("s"));

        var result = await DataStore.InsertOrReplaceAll<ExamSession>(resultSessions);

        // Reminders use the rows returned by the insert, taking each row's Id as the notification
        // id.
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            LocalNotificationCenter.Current.CancelAll();
            foreach (var session in result)
            {
                if (session.IsUsedToCreatePlan)
                {
                    DateTime d;
                    // 9 AM on the session day, scheduled only if that time is still ahead.
                    d = DateTime.Parse(session.SessionDate).Date.AddHours(9);
                    if (d > DateTime.Now)
                    {
                        var notification = new NotificationRequest
                        {
                            NotificationId = session.Id.Value,
                            Title = "Study Reminder",
                            Description = String.Format("{0}, is due for revision today", session.Subject.Name),
                            ReturningData = session.Id.Value.ToString(), // Returning data when tapped on notification.
                            Schedule = new NotificationRequestSchedule
                                {
                                        NotifyTime= d
                            }
                        };
                        // A failure on one reminder is ignored so that the rest are still
                        // scheduled.
                        try
                        {
                            await LocalNotificationCenter.Current.Show(notification);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        });

        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.PLAN_GENERATED);
        MessagingCenter.Send(this, Events.GENERATOR_FINISHED);
        return result;
    }
}
