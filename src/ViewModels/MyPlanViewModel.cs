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

        int NumberOfGroupsToDisplayAtATime = 10; 
        string lastDate;

        public MyPlanViewModel()
        {
            Sessions = new InfiniteScrollCollection<ExamSessionGrouping>();

            Sessions.OnLoadMore += Sessions_OnLoadMore;
            Sessions.OnCanLoadMore += Sessions_OnCanLoadMore;
        }
        public async Task CheckMetaFile()
        {
            ELNORIOMetaFile meta = new ELNORIOMetaFile();

            string liveVerion = await meta.getRemoteVersionStr();
            if (!"-1:-1".Equals(liveVerion)){
                if (!Preferences.Get("live_version", liveVerion).Equals(liveVerion))
                {
                    var page = new MyPlanELNORIOWarning();
                    await MopupService.Instance.PushAsync(page);
                }
                Preferences.Set("live_version", liveVerion);
            }
        }
        
        public async Task Refresh(){
           await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
           {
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

               
               int tdcount = await DataStore.CountExamsSessionsOnToday();
               if (tdcount > 0)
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
                
                var duds = items.LastOrDefault();
                if(duds != null)
                {
                    lastDate = duds.SessionDate; // this allows for ordered pagination
                }
                var tmp = new InfiniteScrollCollection<ExamSessionGrouping>();
                IEnumerable<IGrouping<string, ExamSession>> test = items.GroupBy(item => item.SessionDateStr);                

                foreach(var group in test){
                    string head = group.Key;
                    Style s = (Style)Application.Current.Resources["ListLabelPill"];
                    DateTime x = DateTime.Parse(group.Key).Date;
                    if (x == DateTime.Today)
                    {
                        head = "Today";
                        s = (Style)Application.Current.Resources["ListLabelPillToday"];
                    }

                        var exams = await DataStore.IsExamDay(x.ToString("s"));

                        ExamSessionGrouping esg = new ExamSessionGrouping() { Heading = head, HeadingStyle = s };

                        for (int i = 0; i < group.Count(); i++)
                        {
                            var sess = group.ElementAt(i);

                            if (i == group.Count() - 1)
                            {
                                sess.IsExamDay = PlanGenerater.IsExamDay(exams);
                                sess.ExamDayExams = exams;
                            }

                            esg.Sessions.Add(sess);
                        }

                        tmp.Add(esg);
                    }
                
                Sessions.Clear();
                Sessions.AddRange(tmp);

            });
        }

        private bool Sessions_OnCanLoadMore()
        {
            if(Math.Ceiling((float)total / (float)offset) > 1)
            {
                return true;
            }
            
            return false;
        }

        public async Task<int> FindPageSizeforGroupCount(int numberOfGroups, bool firstLoad)
        {
            DateTime uplimit = DateTime.Parse(lastDate);

            uplimit = uplimit.AddDays(numberOfGroups);
            string last = uplimit.ToString("s");

            int output = await DataStore.CountExamsSessionsBetweenDate(lastDate, last, firstLoad);

            return output;
        }

        private async Task<IEnumerable<ExamSessionGrouping>> Sessions_OnLoadMore()
        {
            IsBusy = true;
            offset += pageSize;

            pageSize = await FindPageSizeforGroupCount(NumberOfGroupsToDisplayAtATime, false);
            
            var items = await DataStore.ScrollExamSessions(pageSize, offset);

            var duds = items.LastOrDefault();
            if (duds != null)
            {
                lastDate = duds.SessionDate; // this allows for ordered pagination
            }
            else
            {
                lastDate = DateTime.Parse(lastDate).AddDays(NumberOfGroupsToDisplayAtATime).ToString("s");
            }
            var tmp = new ObservableCollection<ExamSessionGrouping>();
            IEnumerable<IGrouping<string, ExamSession>> test = items.GroupBy(item => item.SessionDateStr);

            foreach (var group in test)
            {

                DateTime head = DateTime.Parse(group.Key).Date;

                var exams = await DataStore.IsExamDay(head.ToString("s"));

                ExamSessionGrouping esg = new ExamSessionGrouping() { Heading = group.Key, HeadingStyle = (Style)Application.Current.Resources["ListLabelPill"] };

                for (int i = 0; i < group.Count(); i++)
                {
                    var sess = group.ElementAt(i);

                    if (i == group.Count() -1)
                    {
                        sess.IsExamDay = PlanGenerater.IsExamDay(exams);
                        sess.ExamDayExams = exams;
                    }

                    esg.Sessions.Add(sess);
                }

                tmp.Add(esg);
            }

            IsBusy = false;

            return tmp;
        }
    }
}
