using System;

namespace StudyPlanner.Models.Queries
{
    // One row of the progress query: a subject and the study time of its sessions in the period
    public class MyProgressResult
    {
        public string Subject { get; set; }

        // Seconds studied
        public int TimeStudied { get; set; }

        // Minutes planned
        public int TimePlanned { get; set; }

        public int TimeRemaining
        {
            // Never below zero. Example: 30 minutes planned and 600 seconds studied leave 1200
            // seconds.
            get { return Math.Max(0, TimePlanned * 60 - TimeStudied); }
        }

        public double Progression
        {
            get
            {
                if (TimePlanned == 0) { return 0; }
                // Capped at 1. Nothing planned gives 0 instead of a division by zero.
                return Math.Min(1, TimeStudied / (TimePlanned * 60d));
            }
        }

        public string TimeStudiedStr { get { return DurationStr(TimeSpan.FromSeconds(TimeStudied)); } }

        public string TimeRemainingStr { get { return DurationStr(TimeSpan.FromSeconds(TimeRemaining)); } }

        static string DurationStr(TimeSpan span)
        {
            if (span < TimeSpan.FromHours(1)) { return span.ToString(@"mm\m"); }
            // Hours past 24 stay in the hour count: 90000 seconds gives "25hr 0m".
            return (int)span.TotalHours + "hr " + span.Minutes + "m";
        }
    }
}
