/*
 * Builds the study plan list as date-grouped sessions in an InfiniteScrollCollection, paging by
 * date window rather than by a fixed item count. Refresh resets lastDate to today and offset and
 * total to zero. It sizes the first page with CountExamsSessionsBetweenDate over a ten-day window,
 * fetches that page and refills the collection. Scrolling then calls Sessions_OnLoadMore, which
 * advances offset and sizes the next window from lastDate. These fields are shared between the
 * methods, so Refresh has to run before any load-more. CheckMetaFile separately compares a remote
 * version string with the stored one and shows a warning popup when it changes.
 */
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Queries;
using StudyPlanner.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Mopups.Services;
using StudyPlanner.Views;
using Microsoft.Maui.Media;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using StudyPlanner.Views.Modals;

namespace StudyPlanner.ViewModels
{
    public class MyPlanViewModel : BaseViewModel
    {
        /// <summary>
        /// pageSize is the number of sessions requested per fetch, and offset is how many have
        /// already been skipped. total is the count of sessions from today and is read by
        /// Sessions_OnCanLoadMore.
        /// </summary>
        int pageSize;
        int offset;
        int total;

        private InfiniteScrollCollection<ExamSessionGrouping> sessions;

        public InfiniteScrollCollection<ExamSessionGrouping> Sessions
        {
            get => sessions;
            set => SetProperty(ref sessions, value);
        }

        bool editMode;

        public bool IsEditModeOn
        {
            get => editMode;

            set => SetProperty(ref editMode, value);
        }

        bool hasNoSubjects = true;
        
        public bool HasNoSubjects
        {
            get => hasNoSubjects;

            set => SetProperty(ref hasNoSubjects, value);
        }

        private bool nothingToday = false;
        public bool NothingToday
        {
            get => nothingToday;
            set => SetProperty(ref nothingToday, value);
        }

        private bool nothingAtAll = false;
        public bool NothingAtAll
        {
            get => nothingAtAll;
            set => SetProperty(ref nothingAtAll, value);
        }

        

        private bool buildingPlan = false;
        public bool BuildingPlan
        {
            get => buildingPlan;
            set => SetProperty(ref buildingPlan, value);
        }
        public string TodayStr => DateTime.Today.ToString("dd MMMM yyyy");

        public string NoSubjectsTitle => Constants.noSubjectsTitle;
        public string NoSubjectsContent => Constants.noSubjectsContent;
        public string NoAvailabilityTitle => Constants.noAvailabilityTitle;
        public string NoAvailabilityContent => Constants.noAvailabilityContent;
        public string NoScheduleTitle => Constants.noScheduleTitle;
        public string NoScheduleContent => Constants.noScheduleAltContent;

        /// <summary>
        /// This is the width in days of each paging window, not a count of groups returned. A
        /// window with sessions on only three of its ten days yields three groups.
        /// </summary>
        int NumberOfGroupsToDisplayAtATime = 10; 
        /// <summary>
        /// A sortable "s"-format date marking where the next window starts. After each fetch it
        /// moves to the date of the last session fetched.
        /// </summary>
        string lastDate;

        public MyPlanViewModel()
        {
            Sessions = new InfiniteScrollCollection<ExamSessionGrouping>();

            // The handlers are attached once. Refresh clears and refills this same collection
            // rather than replacing it, so the subscriptions stay in effect.
            Sessions.OnLoadMore += Sessions_OnLoadMore;
            Sessions.OnCanLoadMore += Sessions_OnCanLoadMore;
        }
        public async Task CheckMetaFile()
        {
            ELNORIOMetaFile meta = new ELNORIOMetaFile();

            string liveVersion = await meta.getRemoteVersionStr();
            // Nothing changes when the remote lookup returns UnknownVersion. Preferences.Get uses
            // liveVersion as its default, so on a first run with no stored value the comparison
            // matches and no warning appears. After that, any different stored version shows the
            // popup, and the new version is then stored.
            if (!ELNORIOMetaFile.UnknownVersion.Equals(liveVersion)){
                if (!Preferences.Get("live_version", liveVersion).Equals(liveVersion))
                {
                    var page = new MyPlanELNORIOWarning();
                    await MopupService.Instance.PushAsync(page);
                }
                Preferences.Set("live_version", liveVersion);
            }
        }
        
        public async Task Refresh(){
           await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
           {
               // lastDate has to be reset before FindPageSizeforGroupCount runs, because that
               // method parses it as the window start.
               lastDate = DateTime.Today.ToString("s");
               offset = 0;
               total = 0;
               pageSize = await FindPageSizeforGroupCount(NumberOfGroupsToDisplayAtATime,true);

               var subjects = await DataStore.GetSubjectsAsync();
               if (subjects.Count == 0)
               {
                   HasNoSubjects = true;
               }
               else
               {
                   HasNoSubjects = false;
               }

               
               int todayCount = await DataStore.CountExamsSessionsOnToday();
               if (todayCount > 0)
               {
                   NothingToday = false;
               }
               else
               {
                   NothingToday = true;
               }

               
               total = await DataStore.CountExamsSessionsFromToday();
               if (total > 0)
               {
                   NothingAtAll = false;
               }
               else
               {
                   NothingAtAll = true;
               }

                var items = await DataStore.ScrollExamSessions(pageSize, offset);
                
                var lastSession = items.LastOrDefault();
                if(lastSession != null)
                {
                    lastDate = lastSession.SessionDate; // this allows for ordered pagination
                }
                var groupings = new InfiniteScrollCollection<ExamSessionGrouping>();
                IEnumerable<IGrouping<string, ExamSession>> sessionsByDay = items.GroupBy(item => item.SessionDateStr);                

                foreach(var group in sessionsByDay){
                    string heading = group.Key;
                    // Each day uses the ListLabelPill style, while today's group is relabelled
                    // "Today" with ListLabelPillToday. DateTime.Parse on the group key throws if
                    // SessionDateStr cannot be parsed under the current culture.
                    Style headingStyle = (Style)Application.Current.Resources["ListLabelPill"];
                    DateTime day = DateTime.Parse(group.Key).Date;
                    if (day == DateTime.Today)
                    {
                        heading = "Today";
                        headingStyle = (Style)Application.Current.Resources["ListLabelPillToday"];
                    }

                        var exams = await DataStore.GetExamsOnDay(day.ToString("s"));

                        ExamSessionGrouping esg = new ExamSessionGrouping() { Heading = heading, HeadingStyle = headingStyle };

                        for (int i = 0; i < group.Count(); i++)
                        {
                            var session = group.ElementAt(i);

                            // Only the last session of each day gets the exam-day flag and that
                            // day's exams, so just one session per day carries them.
                            if (i == group.Count() - 1)
                            {
                                session.IsExamDay = PlanGenerater.IsExamDay(exams);
                                session.ExamDayExams = exams;
                            }

                            esg.Sessions.Add(session);
                        }

                        groupings.Add(esg);
                    }
                
                // Clear and AddRange work on the existing collection, which keeps the OnLoadMore
                // and OnCanLoadMore subscriptions attached.
                Sessions.Clear();
                Sessions.AddRange(groupings);

            });
        }

        /// <summary>
        /// Returns true while total divided by offset, rounded up, exceeds 1, that is while offset
        /// is less than total. With total 25, offset 20 gives ceiling(1.25) = 2, so more loads,
        /// while offset 25 gives 1, so loading stops. With offset 0 the float division gives
        /// infinity, which is true, or NaN when total is also 0, which is false.
        /// </summary>
        private bool Sessions_OnCanLoadMore()
        {
            if(Math.Ceiling((float)total / (float)offset) > 1)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Parses lastDate as the window start and adds numberOfGroups days for the end; a start on
        /// the 5th with 10 gives an end on the 15th. Both bounds use the "s" format, and firstLoad
        /// is passed on to the data store unchanged.
        /// </summary>
        public async Task<int> FindPageSizeforGroupCount(int numberOfGroups, bool firstLoad)
        {
            DateTime uplimit = DateTime.Parse(lastDate);

            uplimit = uplimit.AddDays(numberOfGroups);
            string last = uplimit.ToString("s");

            return await DataStore.CountExamsSessionsBetweenDate(lastDate, last, firstLoad);
        }

        private async Task<IEnumerable<ExamSessionGrouping>> Sessions_OnLoadMore()
        {
            IsBusy = true;
            // offset grows by the previous pageSize before the new size is computed. The next
            // fetch therefore skips exactly the sessions already loaded.
            offset += pageSize;

            pageSize = await FindPageSizeforGroupCount(NumberOfGroupsToDisplayAtATime, false);
            
            var items = await DataStore.ScrollExamSessions(pageSize, offset);

            var lastSession = items.LastOrDefault();
            if (lastSession != null)
            {
                lastDate = lastSession.SessionDate; // this allows for ordered pagination
            }
            else
            {
                // When the window held no sessions, lastDate jumps ahead ten days so the next
                // load-more checks the following window instead of the same empty one.
                lastDate = DateTime.Parse(lastDate).AddDays(NumberOfGroupsToDisplayAtATime).ToString("s");
            }
            var groupings = new ObservableCollection<ExamSessionGrouping>();
            IEnumerable<IGrouping<string, ExamSession>> sessionsByDay = items.GroupBy(item => item.SessionDateStr);

            foreach (var group in sessionsByDay)
            {

                DateTime day = DateTime.Parse(group.Key).Date;

                var exams = await DataStore.GetExamsOnDay(day.ToString("s"));

                // Unlike Refresh, load-more pages never relabel today and always use
                // ListLabelPill.
                ExamSessionGrouping esg = new ExamSessionGrouping() { Heading = group.Key, HeadingStyle = (Style)Application.Current.Resources["ListLabelPill"] };

                for (int i = 0; i < group.Count(); i++)
                {
                    var session = group.ElementAt(i);

                    if (i == group.Count() -1)
                    {
                        session.IsExamDay = PlanGenerater.IsExamDay(exams);
                        session.ExamDayExams = exams;
                    }

                    esg.Sessions.Add(session);
                }

                groupings.Add(esg);
            }

            IsBusy = false;

            return groupings;
        }
    }
}
