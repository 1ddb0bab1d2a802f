/*
 * Loads past exam sessions from the data store on the main thread. It sets HasNoHistory for the
 * empty-state view and publishes the sessions to the bound list, grouped by each session's date
 * string. Until Refresh is called, Sessions is null and HasNoHistory stays true.
 */
using System;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Maui.ApplicationModel;

namespace StudyPlanner.ViewModels
{
    class HistoryViewModel : BaseViewModel
    {
        private bool hasNoHistory = true;
        List<ExamSessionGrouping> sessions;
        public List<ExamSessionGrouping> Sessions
        {
            get => sessions;
            set => SetProperty(ref sessions, value);
        }

        public bool HasNoHistory
        {
            get => hasNoHistory;
            set => SetProperty(ref hasNoHistory, value);
        }
        public HistoryViewModel()
        {
            Title = "History";
          
        }

        public async Task Refresh()
        {
            await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var oldSessions = await DataStore.GetOldExamSessions();

                // HasNoHistory is set before the list is built. An empty result therefore shows
                // the empty state and still replaces Sessions with an empty list.
                if (oldSessions.Count == 0)
                {
                    HasNoHistory = true;
                }
                else
                {
                    HasNoHistory = false;
                }

                List<ExamSessionGrouping> groupings = new List<ExamSessionGrouping>();

                // GroupBy keeps the order in which keys first appear, so groups and the sessions
                // inside them follow the data store's order. For example, sessions dated A, A, B
                // give two groups: A with two entries and B with one.
                foreach (var group in oldSessions.GroupBy(item => item.SessionDateStr))
                {
                    ExamSessionGrouping grouping = new ExamSessionGrouping() { Heading = group.Key };
                    foreach (var session in group)
                    {
                        grouping.Sessions.Add(session);
                    }
                    groupings.Add(grouping);
                }
                Sessions = groupings;
            });
        }
    }
}
