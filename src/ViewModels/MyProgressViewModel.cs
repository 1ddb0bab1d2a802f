/*
 * Fetches study progress for three ranges and exposes each as a bindable list. The ranges are the
 * current week, the current month and an all-time total. The week and month bounds are the first
 * and last days from FluentDateTime helpers, formatted with "s". Refresh runs on the main thread
 * and awaits the three queries one after another, assigning the lists only after all three finish.
 */
using System;
using System.Collections.Generic;
using StudyPlanner.Models.Queries;
using System.Threading.Tasks;
using FluentDateTime;
namespace StudyPlanner.ViewModels
{
    public class MyProgressViewModel : BaseViewModel
    {
        List<MyProgressResult> weekly;
        List<MyProgressResult> monthly;
        List<MyProgressResult> total;

        public List<MyProgressResult> Weekly
        {
            get => weekly;
            set => SetProperty(ref weekly, value);
        }
        public List<MyProgressResult> Monthly
        {
            get => monthly;
            set => SetProperty(ref monthly, value);
        }
        public List<MyProgressResult> Total
        {
            get => total;
            set => SetProperty(ref total, value);
        }
        public async Task Refresh(){
            await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
            {
                DateTime firstDayOfWeek = DateTime.Today.FirstDayOfWeek();
                DateTime lastDayOfWeek = DateTime.Today.LastDayOfWeek();

                DateTime firstDayOfMonth = DateTime.Today.FirstDayOfMonth();
                DateTime lastDayOfMonth = DateTime.Today.LastDayOfMonth();

                // Only the Date part is formatted, so both bounds fall at midnight; a month's
                // range ends at the start of its last day. The data store decides whether that day
                // is included.
                var weeklyResult = await DataStore.GetProgress(firstDayOfWeek.Date.ToString("s"), lastDayOfWeek.Date.ToString("s"));
                var monthlyResult = await DataStore.GetProgress(firstDayOfMonth.Date.ToString("s"), lastDayOfMonth.Date.ToString("s"));
                var totalResult = await DataStore.GetTotalProgress();

                Weekly = weeklyResult;
                Monthly = monthlyResult;
                Total = totalResult;

            });
            
        }
    }
}
