/*
 * Holds one exam session for a history item, built as a new ExamSession from the one passed in;
 * Refresh replaces it with the stored record fetched by the session's Id, which must be set.
 */
using StudyPlanner.Models.Entities;
using System;
using System.Threading.Tasks;

namespace StudyPlanner.ViewModels
{
    public class HistoryItemViewModel : BaseViewModel
    {
        private ExamSession session;
        public ExamSession Session
        {
            get => session;
            set => SetProperty(ref session, value);
        }

        public HistoryItemViewModel(ExamSession examSession)
        {
            Session = new ExamSession(examSession);
        }

        public async Task Refresh()
        {
            Session = await DataStore.GetExamSession(Session.Id.Value);
        }
    }
}
